/*
 * Singleton that holds the prefab and color references other scripts spawn from, plus the InRush
 * and InBoost flags they read. Awake switches off 2D collisions between fixed layer pairs,
 * StartFading lets any script fade a sprite out and destroy its object on this component's
 * coroutines, and a loop begun in Start periodically lets one bought level spawn a bonus.
 */
#region Using Block
using JalsaZo.Numbers;
using JalsaZo.Transform;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Storage.Enums;
#endregion

public class MapController : MonoBehaviour
{
    #region Main Variables
    [Header("Levels Settings")]
    public List<Level> AllLevels;
    [Header("Balls Settings")]
    public GameObject[] AllBalls;
    [Header("Skittles Settings")]
    public Color SkittleSecondLayerColor;
    public GameObject[] AllSkittles;
    public GameObject[] AllSkittleSets;
    [Header("Bonus Settings")]
    public GameObject BonusSkittleSet;
    public GameObject[] BonusSkittles;
    public GameObject BarrelEffectPrefab;
    public GameObject BarrelsExplosionPrefab;
    public GameObject CupEffectPrefab;
    [Header("Bottle Settings")]
    public GameObject[] AllBreakableBottles;
    [Header("Melon Settings")]
    public GameObject MelonBreakPrefab;
    [Header("Bank Settings")]
    public GameObject SparkEffectPrefab;
    [Header("Burger Settings")]
    public GameObject BurgerBreakablePrefab;
    public GameObject BurgerEffectPrefab;
    [Header("Dynamite Settings")]
    public GameObject[] DynamiteBreakablePrefabs;
    public GameObject DynamiteEffectPrefab;
    [Header("Phone Settings")]
    public GameObject[] PhoneBreakablePrefabs;
    public GameObject PhoneEffectPrefab;
    [Header("Bear Settings")]
    public GameObject[] BearBreakablePrefabs;
    public GameObject BearEffectPrefab;
    public GameObject BearLittleEffectPrefab;
    [Header("Vine Settings")]
    public GameObject[] VineBreakablePrefabs;
    public GameObject VineEffectPrefab;
    [Header("Bulb Settings")]
    public GameObject[] BulbBreakablePrefabs;
    public GameObject BulbEffectPrefab;
    [Header("Rush Settings")]
    public GameObject RushFlamePrefab;
    #endregion

    #region MonoBehaviour
    /// <summary>
    /// Only set from outside; Ball and GameController read them to change throw speed and the
    /// reward upgrade price.
    /// </summary>
    [HideInInspector] public bool InRush, InBoost;
    public static MapController Instance;

    private void Awake()
    {
        Instance = this;

        // These settings are global to Physics2D and symmetric, so (15, 16) and (16, 15) name the
        // same pair. Layers 15 to 18 ignore one another and layers 8, 9, 11, 12 and 13; the (14,
        // 14) pair also stops objects on layer 14 from hitting each other.
        Physics2D.IgnoreLayerCollision(8, 9);
        Physics2D.IgnoreLayerCollision(8, 10);
        Physics2D.IgnoreLayerCollision(8, 12);
        Physics2D.IgnoreLayerCollision(8, 13);
        Physics2D.IgnoreLayerCollision(8, 14);
        Physics2D.IgnoreLayerCollision(9, 10);
        Physics2D.IgnoreLayerCollision(9, 12);
        Physics2D.IgnoreLayerCollision(9, 13);
        Physics2D.IgnoreLayerCollision(9, 14);
        Physics2D.IgnoreLayerCollision(11, 10);
        Physics2D.IgnoreLayerCollision(11, 14);
        Physics2D.IgnoreLayerCollision(12, 10);
        Physics2D.IgnoreLayerCollision(12, 13);
        Physics2D.IgnoreLayerCollision(12, 14);
        Physics2D.IgnoreLayerCollision(13, 10);
        Physics2D.IgnoreLayerCollision(14, 14);
        Physics2D.IgnoreLayerCollision(15, 8);
        Physics2D.IgnoreLayerCollision(15, 9);
        Physics2D.IgnoreLayerCollision(15, 11);
        Physics2D.IgnoreLayerCollision(15, 12);
        Physics2D.IgnoreLayerCollision(15, 13);
        Physics2D.IgnoreLayerCollision(15, 16);
        Physics2D.IgnoreLayerCollision(15, 17);
        Physics2D.IgnoreLayerCollision(15, 18);
        Physics2D.IgnoreLayerCollision(16, 8);
        Physics2D.IgnoreLayerCollision(16, 9);
        Physics2D.IgnoreLayerCollision(16, 11);
        Physics2D.IgnoreLayerCollision(16, 12);
        Physics2D.IgnoreLayerCollision(16, 13);
        Physics2D.IgnoreLayerCollision(16, 15);
        Physics2D.IgnoreLayerCollision(16, 17);
        Physics2D.IgnoreLayerCollision(16, 18);
        Physics2D.IgnoreLayerCollision(17, 8);
        Physics2D.IgnoreLayerCollision(17, 9);
        Physics2D.IgnoreLayerCollision(17, 11);
        Physics2D.IgnoreLayerCollision(17, 12);
        Physics2D.IgnoreLayerCollision(17, 13);
        Physics2D.IgnoreLayerCollision(17, 16);
        Physics2D.IgnoreLayerCollision(17, 15);
        Physics2D.IgnoreLayerCollision(17, 18);
        Physics2D.IgnoreLayerCollision(18, 8);
        Physics2D.IgnoreLayerCollision(18, 9);
        Physics2D.IgnoreLayerCollision(18, 11);
        Physics2D.IgnoreLayerCollision(18, 12);
        Physics2D.IgnoreLayerCollision(18, 13);
        Physics2D.IgnoreLayerCollision(18, 16);
        Physics2D.IgnoreLayerCollision(18, 17);
        Physics2D.IgnoreLayerCollision(18, 15);
    }

    private void Start()
    {
        StartCoroutine(Coroutine_BonusWorker());
    }
    #endregion

    #region Controllers
    /// <summary>
    /// Начинает процесс затухания анимации объекта
    /// </summary>
    /// <param name="MySprite">SpriteRenderer для затухания</param>
    /// <param name="Delay">Задержка затухания</param>
    public void StartFading(SpriteRenderer MySprite, float Delay = 0f)
    {
        StartCoroutine(Coroutine_StartFading(MySprite, Delay));
    }
    #endregion

    #region Coroutines
    /// <summary>
    /// Затухает объект по зашедшему параметру времени
    /// </summary>
    private IEnumerator Coroutine_StartFading(SpriteRenderer MySprite, float Delay)
    {
        // Fades toward transparent white, so the sprite's tint also shifts to white as its alpha
        // drops.
        Color OldColor = MySprite.color, NewColor = new Color(1f, 1f, 1f, 0);
        yield return new WaitForSeconds(Delay);
        // i falls in 0.2 steps with 0.1 s waits, so after Delay the fade takes about half a
        // second; each step lerps from the old color at i = 1 toward NewColor.
        for (float i = 1; i >= 0; i -= 0.2f)
        {
            yield return new WaitForSeconds(0.1f);
            // If something else destroyed the sprite meanwhile, stop before touching it or its
            // object.
            if (!MySprite) yield break;
            MySprite.color = Color.Lerp(NewColor, OldColor, i);
        }
        // Removes the sprite's whole GameObject, not just the renderer.
        Destroy(MySprite.gameObject);
    }

    /// <summary>
    /// Процесс генерации Бонусного уровня
    /// </summary>
    private IEnumerator Coroutine_BonusWorker()
    {
        while (true)
        {
            // The cycle pauses entirely while the device has no network connection.
            yield return new WaitWhile(() => Application.internetReachability == NetworkReachability.NotReachable);
            // Candidates are rebuilt each cycle, so lines bought since the last pass take part.
            List<Level> CurrentLevels = new List<Level>();
            for(int i = 0; i < AllLevels.Count; i++)
            {
                if (AllLevels[i].lineBuyed.Value)
                    CurrentLevels.Add(AllLevels[i]);
            }
            // The level is chosen before the 60 to 90 s wait, from the list as it stood then.
            Level CurrentLevel = xRandom.RandomItem(CurrentLevels);
            yield return new WaitForSeconds(UnityEngine.Random.Range(60f, 90f));
            // With fewer than two bought lines the flag stays as it was, so no bonus is requested
            // this cycle.
            if (CurrentLevels.Count >= 2) CurrentLevel.CanCreateBonus = true;
            // The loop waits until the chosen level clears its flag and the bonus button is
            // hidden, so at most one bonus request from this loop is pending at a time.
            yield return new WaitWhile(() => CurrentLevel.CanCreateBonus);
            yield return new WaitWhile(() => Interface.Instance.BonusButton.activeSelf);
        }
    }
    #endregion
}
