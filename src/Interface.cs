/*
 * Runs the main game screen: the coin and level display, level-up rewards, offline income, a timed
 * bonus cup, a 30-second rush mode and a boost bought with ads. Awake sets the shared Instance and
 * builds the stored timers and counters before Start does anything. Start then redraws the screen
 * and resumes rush or boost if their stored end times are still ahead. The level-up,
 * offline-income and bonus-cup rewards take the same route: a rewarded ad's callback starts a
 * coroutine that waits half a second, triples the pending amount and pays it through the same
 * close method the plain button uses. Rush and boost state is shared with MapController through
 * its InRush and InBoost flags.
 */
using JalsaZo.Device;
using JalsaZo.Interface;
using JalsaZo.Modules.Settings;
using JalsaZo.Numbers;
using JalsaZo.Saves.Variables;
using JalsaZo.Time;
using EZCameraShake;
using static Storage.Enums;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GameAnalyticsSDK;
using JalsaZo.Extentions;
using JalsaZo.Ads;

public class Interface : MonoBehaviour
{
    [Header("Game Settings")]
    public Animator OfflineEarning;
    [Header("Game Settings")]
    public TextMeshProUGUI GameRoundedCoins;
    public TextMeshProUGUI GameClearCoins;
    public Image GameLevelProgress;
    public Button GameLevelUp;
    public TextMeshProUGUI GameLevelLabel;
    [Header("FlyLabel Settings")]
    public GameObject FlyLabelPrefab;
    public Transform FlyLabelRoot;
    [Header("OfflineIncome Settings")]
    public TextMeshProUGUI OfflineEarningLabel;
    /// <summary>
    /// First holds the offline minutes and then the coins earned in that time, in
    /// ShowOfflineIncome. CloseOfflineIncome pays it and sets it to zero.
    /// </summary>
    private long offlineEarningCoins;
    [Header("LevelUp Settings")]
    public Animator LevelUpWindow;
    public TextMeshProUGUI LevelUpBonusLabel;
    /// <summary>
    /// Set by ShowLevelUp and tripled on the ad route. Coroutine_GetLevelUpReward pays it and
    /// clears it.
    /// </summary>
    private long levelUpBonus;
    [Header("Settings Settings")]
    public GameObject SettingsWindow;
    public Settings.SettingsButtonPreset SoundButtons;
    public Settings.SettingsButtonPreset VibroButtons;
    [Header("Bonus Settings")]
    public GameObject BonusWindow;
    public GameObject BonusButton;
    public Image BonusTimer;
    public TextMeshProUGUI BonusValue;
    private long bonusCoins;
    [Header("Rush Settings")]
    public GameObject RushButton;
    public Image RushTimer;
    public GameObject RushTimerButton;
    public Image RushTimerImage;
    public TextMeshProUGUI RushTimerLabel;
    public CameraShaker[] RushShackers;
    public GameObject RushScreen;
    public GameObject RushFloorFlamePrefab;
    /// <summary>
    /// Unix time in seconds when rush ends. The default of 0 is always in the past, so Start
    /// resumes nothing.
    /// </summary>
    private slong endRushTime;
    [Header("Boost Settings")]
    public Button BoostButton;
    public TextMeshProUGUI BoostTimer;
    public TextMeshProUGUI BoostTimeLabel;
    /// <summary>
    /// Unix time in seconds when the boost ends. Coroutine_CallbackWatchAdForBoost sets or extends
    /// it, and Coroutine_BoostWorker polls it.
    /// </summary>
    private slong endBoostTime;

    /// <summary>
    /// Written only while a boost is running at quit or pause. ShowOfflineIncome uses it to credit
    /// the boosted minutes spent away.
    /// </summary>
    private slong exitTime;
    /// <summary>
    /// Seconds of boost left at exit. For example, quitting with two minutes left stores 120.
    /// </summary>
    private sint leftBoostTime;
    public static Interface Instance;

    /// <summary>
    /// Boost ads watched during the current boost, where 0 means no boost is running. It is public
    /// because UpgradeButton reads it to enable the boost button.
    /// </summary>
    public sint countBoosts;
    private void Awake()
    {
        // Set before anything else so that Start, and other components reading Interface.Instance,
        // find this object.
        Instance = this;
        endRushTime = new slong("EndRushTime", 0L);
        countBoosts = new sint("CountBoosts", 0);
        endBoostTime = new slong("EndBoostTime", 0L);
        leftBoostTime = new sint("LeftBoostTime", 0);
        exitTime = new slong("ExitTime", 0L);
        // OnSettingsChange is passed as the callback, so the vibration flag follows each settings
        // change.
        Settings.Lauch(SoundButtons, VibroButtons, OnSettingsChange);
    }

    private void Start()
    {
        UpdateGameInterface();
        OnSettingsChange();
        // A rush interrupted by a restart continues. For example, restarting 10 s into a 30 s rush
        // resumes with 20 s left.
        if (endRushTime.Value > System.DateTimeOffset.UtcNow.ToUnixTimeSeconds())
        {
            StartRushMode();
        }
        // Resumes an unfinished boost and keeps its count. Otherwise the boost ran out while away,
        // so the count is reset.
        if (endBoostTime.Value - System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() > 0L)
        {
            StartCoroutine(Coroutine_BoostWorker());
            return;
        }
        countBoosts.Value = 0;
    }
    private void OnApplicationQuit()
    {
        // The exit time and remaining boost seconds are recorded only while a boost is active, so
        // they describe the boost that was running.
        if(MapController.Instance.InBoost)
        {
            exitTime.Value = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            leftBoostTime.Value = (int)(endBoostTime.Value - exitTime.Value);
        }
        // Pairs with xTime.AFK.Load in ShowOfflineIncome, which gives the minutes spent away.
        xTime.AFK.Start();
    }

    private void OnApplicationPause(bool pause)
    {
        // Pause and resume are handled only while AdsController.AdClosed is true. Pausing is
        // treated like quitting, and resuming shows the offline income.
        if (AdsController.AdClosed)
        {
            if (pause)
            {
                OnApplicationQuit();
            }
            else
            {
                ShowOfflineIncome();
            }
        }
    }
    #region FlyLabel
    public void ShowFlyLabel(Vector2 Point, long Money)
    {
        // Only the vertical position is checked. A point above or below the screen spawns no
        // label, but x is not tested.
        if (Point.y >= 0f && Point.y <= Screen.height)
        {
            GameObject MyFlyLabel = Instantiate(FlyLabelPrefab, FlyLabelRoot);
            MyFlyLabel.transform.position = Point;
            // Sends the amount to the spawned label through Unity's SendMessage, which calls a
            // method named Launch on its components.
            MyFlyLabel.SendMessage("Launch", Money);
        }
    }
    #endregion

    #region Game
    public void AddCoins(long Count)
    {
        GameController.Instance.Coins.Value += Count;
        // The same amount also moves the level bar forward, cast to int.
        GameController.Instance.CurrentProgress.Value += (int)Count;
        UpdateGameInterface();
        // Listeners are called after the display is redrawn, so they see the new totals.
        GameController.Instance.OnAddCoins.Invoke();
    }

    public void UpdateGameInterface()
    {
        Debug.Log(GameController.Instance.NeedProgress(-1));
        GameRoundedCoins.text = xShrink.Shrink(GameController.Instance.Coins.Value);
        GameClearCoins.text = xShrink.Format(GameController.Instance.Coins.Value);
        // The bar shows current progress against NeedProgress(-1). The level-up button is enabled
        // only when the fill is exactly 1.
        GameLevelProgress.fillAmount = xMathf.PercentFromNumber(GameController.Instance.CurrentProgress.Value, GameController.Instance.NeedProgress(-1), true);
        GameLevelUp.interactable = GameLevelProgress.fillAmount == 1f;
        if (GameLevelUp.interactable)
        {
            // The tap-hand tutorial points at the level-up button only on stored levels 0 and 1,
            // shown as 1 and 2.
            if(GameController.Instance.CurrentLevel.Value == 0 || GameController.Instance.CurrentLevel.Value == 1)
            {
                TutorialController.Instance.ShowTutorial(GameLevelUp.transform, new Vector3(0, 10), 2, TutorialHandType.Tap, false);
            }
        }
        // The stored level starts at zero, so the label shows one more.
        GameLevelLabel.text = (GameController.Instance.CurrentLevel.Value + 1).ToString();        
    }

    public void ShowLevelUp()
    {
        if (GameLevelProgress.fillAmount == 1f)
        {
            TutorialController.Instance.HideTutorial(TutorialType.Hand, 2);
            int ShownLevel = GameController.Instance.CurrentLevel.Value + 1;
            // Below stored level 14 the bonus is (level+1)^(BalanceMult-1), cast to long and then
            // multiplied by 5. For example, level 2 with BalanceMult 3 gives 3^2 = 9, times 5 =
            // 45. From level 14 on, it is the previous level's NeedProgress divided by 2, or by 3
            // once the shown level passes 25.
            if (GameController.Instance.CurrentLevel.Value < 14)
            {
                levelUpBonus = (long)Mathf.Pow(GameController.Instance.CurrentLevel.Value + 1, GameController.Instance.BalanceMult - 1) * 5L;
            }
            else
            {
                levelUpBonus = (long)(GameController.Instance.NeedProgress(GameController.Instance.CurrentLevel.Value - 1) / (ShownLevel > 25 ? 3f : 2f));
            }
            LevelUpBonusLabel.text = xShrink.Shrink(levelUpBonus);
            LevelUpWindow.gameObject.SetActive(true);        
        }
    }
    public void WatchAdForLevelUp()
    {
        AdsController.Instance.ShowRewardedVideo(Callback_WatchAdForLevelUp);
    }
    private void Callback_WatchAdForLevelUp()
    {
        StartCoroutine(Coroutine_CallbackWatchAdForLevelUp());
    }
    private IEnumerator Coroutine_CallbackWatchAdForLevelUp()
    {
        yield return new WaitForSeconds(0.5f);
        GameAnalytics.NewDesignEvent("AdX3:LevelUp");
        // Tripled before the shared payout, so the ad route pays three times the shown bonus.
        levelUpBonus *= 3;
        GetLevelUpReward();
    }
    public void GetLevelUpReward()
    {
        StartCoroutine(Coroutine_GetLevelUpReward());
    }

    private IEnumerator Coroutine_GetLevelUpReward()
    {
        yield return new WaitForSeconds(0.5f);
        // Checked again after the delay. Once one run resets progress and redraws, later runs skip
        // the payout while the bar is not full.
        if (GameLevelProgress.fillAmount == 1f)
        {
            GameController.Instance.CurrentProgress.Value = 0;
            GameController.Instance.CurrentLevel.Value++;
            GameController.Instance?.OnChangeLevel.Invoke();
            GameController.Instance.Coins.Value = GameController.Instance.Coins.Value + levelUpBonus;
            UpdateGameInterface();
            levelUpBonus = 0;
            LevelUpWindow.gameObject.SetActive(false);
            // The analytics event reports the new level as shown to the player, which is one more
            // than the stored level.
            GameAnalytics.NewDesignEvent($"LevelUp:{GameController.Instance.CurrentLevel.Value + 1}");
        }
    }
    public void CloseLevelUp()
    {
        // From stored level 4, when xRandom.Chance(30f) is true, an interstitial ad is shown first
        // and the reward is paid from its callback. Otherwise the reward is paid at once.
        if (GameController.Instance.CurrentLevel.Value >=4 && xRandom.Chance(30f))
        {
            AdsController.Instance.ShowInterstitial(GetLevelUpReward);
        }
        else
        {
            GetLevelUpReward();
        }
    }
    #endregion
    #region Offline Income
    /// <summary>
    /// Adds up the earnings of every bought line as reward × count × ((speedUp+100)/100) × 6. For
    /// example, a speed value of 2 gives speedUp 100 and a factor of 2 × 6 = 12, so reward 10 with
    /// count 3 gives 360. While a boost is active the reward is divided by 2.
    /// </summary>
    private long GetAllLinesEarning()
    {
        long money = 0;
        float multBoost = MapController.Instance.InBoost ? 2 : 1;
        for (int i = 0; i < MapController.Instance.AllLevels.Count; i++)
        {
            if (MapController.Instance.AllLevels[i].lineBuyed.Value)
            {
                var speedUp = (MapController.Instance.AllLevels[i].GetUpgradeParam(UpgradeType.Speed) - 1) * 100;
                var countUp = MapController.Instance.AllLevels[i].GetUpgradeParam(UpgradeType.Count);
                var reward = (MapController.Instance.AllLevels[i].GetUpgradeParam(UpgradeType.Reward) / multBoost);
                money += (long)(reward * countUp * (((speedUp + 100) / 100) * 6));
            }
        }

        return money;
    }

    private void ShowOfflineIncome()
    {
        long additionalTime = 0;
        long allLinesEarning = GetAllLinesEarning();
        offlineEarningCoins = xTime.AFK.Load(xTime.AFK.AFKSessionParam.Minuts);
        // Minutes away are limited to 0 through 1440, one day.
        offlineEarningCoins = (long)Mathf.Clamp(offlineEarningCoins, 0, 24 * 60);
        // If the boost is still running, the minutes since exitTime are added, such as 600 s
        // giving 10. If it ended while away, the leftover boost seconds are added instead, so 150
        // s gives 2 by integer division.
        if (endBoostTime.Value - System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() > 0)
        {
            additionalTime = (System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() - exitTime.Value) / 60;
        }
        else
        {
            if (leftBoostTime.Value > 0)
            {
                additionalTime = (leftBoostTime.Value / 60);
            }
        }
        // The total is the per-minute earnings times the minutes away plus the extra boosted
        // minutes.
        offlineEarningCoins = allLinesEarning * offlineEarningCoins + allLinesEarning * additionalTime;
        // Cleared so the same leftover boost is not counted again on the next resume.
        leftBoostTime.Value = 0;
        // With nothing earned, the window is not opened.
        if (offlineEarningCoins == 0)
        {
            return;
        }
        OfflineEarningLabel.text = xShrink.Shrink(offlineEarningCoins);
        OfflineEarning.gameObject.SetActive(true);
    }
    public void WatchAdForOfflineIncome()
    {
        AdsController.Instance.ShowRewardedVideo(Callback_WatchAdForOfflineIncome);
    }
    private void Callback_WatchAdForOfflineIncome()
    {
        StartCoroutine(Coroutine_WatchAdForOfflineIncome());
    }

    private IEnumerator Coroutine_WatchAdForOfflineIncome()
    {
        yield return new WaitForSeconds(0.5f);
        offlineEarningCoins *= 3;
        CloseOfflineIncome();
        GameAnalytics.NewDesignEvent("AdX3:OfflineIncome");
    }

    public void CloseOfflineIncome()
    {
        // Adds whatever is pending and clears it, so a later ad callback cannot pay it again.
        GameController.Instance.Coins.Value = GameController.Instance.Coins.Value + offlineEarningCoins;
        offlineEarningCoins = 0;
        UpdateGameInterface();
        OfflineEarning.gameObject.SetActive(false);
    }
    #endregion
    #region Settings
    public void DrawSettings()
    {
        // Each call opens or closes the window in turn.
        SettingsWindow.SetActive(!SettingsWindow.activeSelf);
    }
    public void ChangeVibro()
    {
        Settings.Change(Settings.SettingsButtonType.Vibro);
    }
    public void OnSettingsChange()
    {
        xVibration.VibroOn = Settings.VibroOn;
    }
    #endregion
    #region BonusCup
    public void ShowBonusButton()
    {
        StartCoroutine(Coroutine_ShowBonusButton());
    }
    public void PickBonusCup()
    {
        AdsController.Instance.ShowRewardedVideo(Callback_PickBonusCup);
    }

    private void Callback_PickBonusCup()
    {
        StartCoroutine(Coroutine_CallbackPickBonusCup());
    }

    private IEnumerator Coroutine_CallbackPickBonusCup()
    {
        yield return new WaitForSeconds(0.5f);
        // The window opens only after the ad. bonusCoins was already set when the button appeared.
        BonusWindow.SetActive(true);
        BonusButton.SetActive(false);
    }

    public void CloseBonusWindow()
    {
        // Pays the pending bonus and clears it, so a repeated close pays nothing.
        GameController.Instance.Coins.Value = GameController.Instance.Coins.Value + bonusCoins;
        Interface.Instance.UpdateGameInterface();
        bonusCoins = 0L;
        BonusWindow.SetActive(false);
    }

    public void WatchAdForBonusCoins()
    {
        AdsController.Instance.ShowRewardedVideo(Callback_WatchAdForBonusCoins);
    }

    private void Callback_WatchAdForBonusCoins()
    {
        StartCoroutine(Coroutine_CallbackWatchAdForBonusCoins());
    }

    private IEnumerator Coroutine_CallbackWatchAdForBonusCoins()
    {
        yield return new WaitForSeconds(0.5f);
        GameAnalytics.NewDesignEvent("AdX3:BonusCup");
        bonusCoins *= 3;
        CloseBonusWindow();
    }

    private IEnumerator Coroutine_ShowBonusButton()
    {
        GameAnalytics.NewDesignEvent("PickedUpBonus:Cup");
        if(GameController.Instance.CurrentLevel.Value < 14)
        {
            // The same formula as the level-up bonus but multiplied by 3, and by 0.7 from level 14
            // on.
            bonusCoins = (long)Mathf.Pow(GameController.Instance.CurrentLevel.Value + 1, GameController.Instance.BalanceMult - 1) * 3L;
        }
        else
        {
            bonusCoins = (long)(GameController.Instance.NeedProgress(GameController.Instance.CurrentLevel.Value - 1) * 0.7f / ((GameController.Instance.CurrentLevel.Value + 1 > 25) ? 3 : 2));
        }
        // Moved last among its siblings so it is drawn above them.
        BonusButton.transform.SetAsLastSibling();
        BonusButton.SetActive(true);
        BonusValue.text = xShrink.Shrink(bonusCoins);
        // The timer bar empties in steps of 0.025 every 0.2 s, about eight seconds. The button is
        // then hidden whether or not it was tapped.
        for (float i = 0f; i <= 1f; i += 0.025f)
        {
            BonusTimer.fillAmount = 1f - i;
            yield return new WaitForSeconds(0.2f);
        }
        BonusButton.SetActive(false);
    }
    #endregion
    #region Rush
    public void ShowRushButton()
    {
        StartCoroutine(Coroutine_ShowRushButton());
    }
    public void PickRushBarrel()
    {
        AdsController.Instance.ShowRewardedVideo(Callback_PickRushBarrel);
    }

    private void Callback_PickRushBarrel()
    {
        StartCoroutine(Coroutine_CallbackPickRushBarrel());
    }

    private IEnumerator Coroutine_CallbackPickRushBarrel()
    {
        yield return new WaitForSeconds(0.5f);
        // Stored 30 s ahead, so Start can resume the rush after a restart.
        endRushTime.Value = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 30L;
        RushButton.SetActive(false);
        MapController.Instance.InRush = true;
        // Every level throws a ball at once, even lines that are not bought, each with a strength
        // of 0.24.
        for (int i = 0; i < MapController.Instance.AllLevels.Count; i++)
        {
            MapController.Instance.AllLevels[i].ThrowBall(0.24f);
        }
        StartRushMode();
    }

    private IEnumerator Coroutine_ShowRushButton()
    {
        GameAnalytics.NewDesignEvent("PickedUpBonus:RushBarrel");
        RushButton.transform.SetAsLastSibling();
        RushButton.SetActive(true);
        for (float i = 0f; i <= 1f; i += 0.025f)
        {
            RushTimer.fillAmount = 1f - i;
            yield return new WaitForSeconds(0.2f);
        }
        RushButton.SetActive(false);
    }
    public void StartRushMode()
    {
        StartCoroutine(Coroutine_StartRushMode());
    }

    private IEnumerator Coroutine_StartRushMode()
    {
        // Set here as well because Start calls this without the pick callback.
        MapController.Instance.InRush = true;
        for(int i = 0; i < MapController.Instance.AllLevels.Count; i++)
        {
            if (MapController.Instance.AllLevels[i].lineBuyed.Value)
            {
                Instantiate(RushFloorFlamePrefab, MapController.Instance.AllLevels[i].transform);
            }
        }
        RushTimerButton.SetActive(true);
        RushScreen.SetActive(true);
        // The shaking runs until InRush is cleared at the end of this coroutine.
        StartCoroutine(Coroutine_Shacker());
        do
        {
            // Checked once a second. The fill is the remaining time clamped to 0 through 30,
            // divided by 30. The loop stops once the end time has passed and the fill reaches 0.
            float timer = endRushTime.Value - System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            RushTimerImage.fillAmount = xMathf.PercentFromNumber(Mathf.Clamp(timer,0, 30), 30, true);
            RushTimerLabel.text = xFormats.ToTime(timer);
            yield return new WaitForSeconds(1);
        }
        while (RushTimerImage.fillAmount != 0);
        RushScreen.SetActive(false);
        RushTimerButton.SetActive(false);
        // Clearing the flag also stops Coroutine_Shacker.
        MapController.Instance.InRush = false;
    }
    private IEnumerator Coroutine_Shacker()
    {
        while (MapController.Instance.InRush)
        {
            for (int i = 0; i < RushShackers.Length; i++)
            {
                RushShackers[i].ShakeOnce(3.5f, 3.5f, 0.1f, 0.1f);
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
    #endregion
    #region Boost
    public void WatchAdForBoost()
    {
        AdsController.Instance.ShowRewardedVideo(Callback_WatchAdForBoost);
    }

    private void Callback_WatchAdForBoost()
    {
        StartCoroutine(Coroutine_CallbackWatchAdForBoost());
    }

    private IEnumerator Coroutine_CallbackWatchAdForBoost()
    {
        yield return new WaitForSeconds(0.5f);
        // The first ad starts a 5-minute boost and its worker. A second ad adds 10 minutes to the
        // end time and disables the button.
        if(countBoosts.Value == 0)
        {
            endBoostTime.Value = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 5 * 60L;
            StartCoroutine(Coroutine_BoostWorker());
        }
        else
        {
            endBoostTime.Value += 10 * 60L;
            BoostButton.interactable = false;
        }
        // Counted after the branch, so the worker started above still sees a count of 0.
        countBoosts.Value++;
    }
    private IEnumerator Coroutine_BoostWorker()
    {
        // On a resumed boost after two or more ads, the button stays disabled.
        if(countBoosts.Value > 1)
        {
            BoostButton.interactable = false;
        }
        BoostTimeLabel.text = "add 10 min";
        MapController.Instance.InBoost = true;
        BoostTimer.transform.parent.gameObject.SetActive(true);
        // The end time is read again on each pass, so an extension made by a later ad is picked
        // up.
        while (endBoostTime.Value - System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() > 0)
        {
            float timer = endBoostTime.Value - System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            BoostTimer.text = xFormats.ToTime(timer);
            yield return new WaitForSeconds(1);
        }
        BoostTimeLabel.text = "for 5 min";
        BoostTimer.transform.parent.gameObject.SetActive(false);
        BoostButton.interactable = true;
        MapController.Instance.InBoost = false;
        // Reset so the next ad starts a fresh 5-minute boost.
        countBoosts.Value = 0;
    }
    #endregion
}
