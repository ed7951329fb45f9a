#region Using Block
using TMPro;
using UnityEngine;
#endregion

/// <summary>
/// Хранит в себе все основные перечисления и структуры для быстрого доступа
/// </summary>
public class Storage
{
    #region Base
    /// <summary>
    /// Хранит в себе все перечисления
    /// </summary>
    public class Enums
    {
        /// <summary>
        /// Состояния монеты
        /// </summary>
        public enum BallState
        {
            /// <summary>
            /// Ball lifecycle order: placed, waiting to be thrown, flying, removed.
            /// </summary>
            GoToPoint,
            AtPoint,
            Throwed,
            Dead,
        }

        /// <summary>
        /// Тип улучшения
        /// </summary>
        [System.Serializable]
        public enum UpgradeType
        {
            /// <summary>
            /// Order matches the int values used when these enums are serialized; reordering
            /// changes saved or inspector data.
            /// </summary>
            Speed,
            Reward,
            Count,
        }

        /// <summary>
        /// Тип кеглей
        /// </summary>
        public enum SkittleType
        {
            Bowling,
            Bottle,
            Melon,
            Bank,
            Burger,
            Dynamite,
            Phone,
            Bear,
            Vine,
            Bulb,
            Barrel,
            Cup,
        }

        public enum TutorialHandType
        {
            Swipe,
            Tap,
            Scroll,
        }

        public enum TutorialType
        {
            /// <summary>
            /// Value 0 is fullscreen; the int overload of HideTutorial depends on this order.
            /// </summary>
            Fullscreen,
            Hand,
        }
    }

    /// <summary>
    /// Хранит в себе все структуры
    /// </summary>
    public class Structs
    {
        /// <summary>
        /// Кегли для разваливания
        /// </summary>
        [System.Serializable]
        public struct BreakSkittlePreset
        {
            public Sprite[] Sprite;
        }

        /// <summary>
        /// Preset for switching an object's physics layer, sort order and tint.
        /// </summary>
        [System.Serializable]
        public struct PhysicsLayerPreset
        {
            /// <summary>
            /// С какой кеглей взаимодействует
            /// </summary>
            public int FromID;
            /// <summary>
            /// На какой слой переходим
            /// </summary>
            public int Layer;
            /// <summary>
            /// Новый порядок по слою
            /// </summary>
            public int Order;
            /// <summary>
            /// Цвет слоя для второго слоя кегель
            /// </summary>
            public Color LayerColor;
        }

        /// <summary>
        /// Боковой монолог туториала
        /// </summary>
        [System.Serializable]
        public struct TutorialSidePreset
        {
            public GameObject Object;
            public GameObject Monolog;
            public TextMeshProUGUI Label;
        }
    }

    /// <summary>
    /// Хранит в себе все константы
    /// </summary>
    public class Constants
    {
        #region Ball
        /// <summary>
        /// Максимальный кэф силы монеты
        /// </summary>
        public const float MaxThrowForce = 0.225f;
        /// <summary>
        /// Минимальный кэф силы монеты
        /// </summary>
        public const float MinThrowForce = 0.025f;
        #endregion
    }
    #endregion
}
