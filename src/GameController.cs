/*
 * Holds coins, current level and progress, each built from a name and a default in Awake, and
 * derives level goals and upgrade prices from them. NeedProgress and LastNeedProgress rest on
 * GetCustomNeedProgress with an exponent from GetGlobalX, and GetUpgradeCost reads the given Level
 * and the MapController flags.
 */
#region Using Block
using JalsaZo.Numbers;
using JalsaZo.Saves.Variables;
using GameAnalyticsSDK;
using System;
using UnityEngine;
using UnityEngine.Events;
using static Storage.Enums;
#endregion

public class GameController : MonoBehaviour
{
    #region Main Variables
    public slong Coins;
    public sint CurrentLevel;
    public slong CurrentProgress;
    #endregion

    #region Delegates
    public UnityAction OnAddCoins;
    public UnityAction OnChangeLevel;
    public UnityAction OnLineBuyed;
    #endregion

    #region MonoBehaviour
    public static GameController Instance;
    private void Awake()
    {
        Instance = this;
        Coins = new slong(nameof(Coins), 0);
        CurrentLevel = new sint(nameof(CurrentLevel), 0);
        CurrentProgress = new slong(nameof(CurrentProgress), 0);
        Application.targetFrameRate = 60;
    }
    #endregion

    #region Getters
    /// <summary>
    /// Нужное количество прогресса для следующего уровня
    /// </summary>
    public long NeedProgress(int Level = -1)
    {
        // A negative argument means the current level.
        if (Level < 0) Level = CurrentLevel.Value;

        long NeedProgress;
        // Below 14 the goal is 5 × (Level+1)^X: level 0 gives 5 × 1³ = 5, level 13 gives 5 × 14⁴ =
        // 192080. From 14 on it grows by 1.9 per level from 192080, so level 14 needs 364952.
        if (Level < 14)
            NeedProgress = GetCustomNeedProgress(Level + 1, GetGlobalX(Level));
        else NeedProgress = (long)(GetCustomNeedProgress(14, GetGlobalX(13)) * Mathf.Pow(1.9f, Level - 13));
        return NeedProgress;
    }

    /// <summary>
    /// Множитель баланса игры
    /// </summary>
    public int BalanceMult => GetGlobalX(CurrentLevel.Value);

    public long LastNeedProgress(int Mult = 13) => (long)(GetCustomNeedProgress(14, GetGlobalX(13)) * Mathf.Pow(1.9f, CurrentLevel.Value - 13));
    #endregion

    #region Controllers
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space)) Coins.Value += 99999;
    }

    /// <summary>
    /// Считает стоимость улучшения для определённого уровня
    /// </summary>
    /// <param name="Type">Тип улучшения</param>
    /// <param name="MyLevel">Уровень</param>
    public long GetUpgradeCost(UpgradeType Type, Level MyLevel)
    {
        // Speed cost scales with SpeedUpgrade.Value - 99, so a value of 100 costs 5 ×
        // SkittleReward; the last branch covers Count, where Count 1 on level 0 costs 2² × 1² ×
        // SkittleReward = 4 × SkittleReward.
        if (Type == UpgradeType.Speed)
            return MyLevel.SkittleReward * (MyLevel.SpeedUpgrade.Value - 99) * 5;
        else if (Type == UpgradeType.Reward)
            return (long)(MyLevel.SkittleReward * (MyLevel.GetUpgradeParam(Type) / (MapController.Instance.InBoost ? 2 : 1)) * 8);
        else return (long)(Mathf.Pow(MyLevel.CountUpgrade.Value * 2, 2) * MyLevel.SkittleReward * Mathf.Pow(MyLevel.MyLevel + 1, 2));
    }

    /// <summary>
    /// Считает кастомный прогресс по амплитуде ввиде множителя x
    /// </summary>
    /// <param name="Level">Уровень</param>
    /// <param name="Mult">Множитель</param>
    public long GetCustomNeedProgress(int Level, long Mult)
    {
        // Computed in float and truncated to long, so large results lose precision.
        return (long)(Mathf.Pow(Level, Mult) * 5f);
    }

    /// <summary>
    /// Высчитывает глобальный множитель баланса
    /// </summary>
    /// <param name="Level">Уровень</param>
    public int GetGlobalX(int Level)
    {
        // Exponent 3 below level 7, 4 for 7 to 13, 6 for 14 to 18, 7 from 19.
        int balanceMult = 3;
        if (Level >= 19) balanceMult = 7;
        else if (Level >= 14) balanceMult = 6;
        else if (Level >= 9) balanceMult = 4;
        else if (Level >= 7) balanceMult = 4;
        return balanceMult;
    }
    #endregion
}
