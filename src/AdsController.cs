#region Using Block
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using Facebook.Unity;
using GameAnalyticsSDK;
using System;
using System.Collections;
using UnityEngine;
#endregion

/// <summary>
/// Singleton that owns ad SDK setup, the ad callbacks and the flag used to gate input after an ad
/// closes.
/// </summary>
public class AdsController : MonoBehaviour
{
    #region Constants
    const string APIKey = "YOUR_APPODEAL_APP_KEY";
    #endregion

    #region Main Variables
    public bool NoAds
    {
        // Stored as 0/1 in PlayerPrefs, so the choice survives restarts; any value other than 1
        // reads as ads enabled.
        get => PlayerPrefs.GetInt("NoAds", 0) == 1;
        set
        {
            PlayerPrefs.SetInt("NoAds", value ? 1 : 0);
            // Saved at once so a purchase is not lost if the app is killed before Unity flushes
            // prefs.
            PlayerPrefs.Save();
        }
    }
    [HideInInspector]
    public static bool AdClosed = true;
    private int countGameOvers;
    #endregion

    #region Delegates
    private static UnityEngine.Events.UnityAction onVideoWatched;
    private static UnityEngine.Events.UnityAction onInterstitialWatched;
    #endregion

    #region Mono & Init
    public static AdsController Instance;

    /// <summary>
    /// First instance wins and survives scene loads; any later copy destroys itself, so SDK init
    /// runs only once per session.
    /// </summary>
    private void Awake()
    {
        if (!Instance)
        {
            // Facebook init is asynchronous, so activation is deferred to the init callback when
            // the SDK is not ready yet.
            if (FB.IsInitialized)
                FB.ActivateApp();
            else FB.Init(delegate { FB.ActivateApp(); });

            Instance = this;
            DontDestroyOnLoad(this.gameObject);
            GameAnalytics.Initialize();
            Appodeal.initialize(APIKey, Appodeal.INTERSTITIAL | Appodeal.BANNER_BOTTOM | Appodeal.REWARDED_VIDEO);
            // Listener objects are nested types that reach shared state through static fields,
            // which is why the delegates and Instance are static.
            Appodeal.setRewardedVideoCallbacks(new RewardedVideoListener());
            Appodeal.setInterstitialCallbacks(new InterstitialListener());
            ShowBanner();
            AdClosed = true;
        }
        else Destroy(this.gameObject);
    }
    #endregion

    #region Controllers
    /// <summary>
    /// Показывает видео с вознаграждением
    /// </summary>
    /// <param name="Callback">Что должно произойти после просмотра видео</param>
    public void ShowRewardedVideo(UnityEngine.Events.UnityAction Callback)
    {
        // Only the latest callback is kept; a second request before the first finishes replaces
        // the earlier one.
        onVideoWatched = Callback;
        // Appended after the callback, so game time is restored after the caller's reward logic
        // runs.
        onVideoWatched += OffSoundsMute;
        Appodeal.show(Appodeal.REWARDED_VIDEO);
    }

    /// <summary>
    /// Показывает полноэкранное видео
    /// </summary>
    /// <param name="Callback">Что должно произойти после просмотра видео</param>
    public void ShowInterstitial(UnityEngine.Events.UnityAction Callback)
    {
        onInterstitialWatched = Callback;
        onInterstitialWatched += OffSoundsMute;
        Appodeal.show(Appodeal.INTERSTITIAL);
    }

    /// <summary>
    /// С определённым шансом показывает полноэкранное видео
    /// </summary>
    /// <param name="Chance">Вероятность показа видео 0-100(%)</param>
    /// <param name="Callback">Что должно произойти после просмотра видео</param>
    public void TryShowInterstitial(float Chance, UnityEngine.Events.UnityAction Callback)
    {
        // Chance is a percent from 0 to 100: 0 still shows on an exact 0 roll, 100 always shows
        // unless NoAds. When no ad is chosen the callback runs immediately.
        if (!NoAds && UnityEngine.Random.Range(0f, 100f) <= Chance)
            ShowInterstitial(Callback);
        else Callback?.Invoke();
    }

    /// <summary>
    /// Сбрасывает GameOver-счётчик
    /// </summary>
    public void ResetGameOverCounter()
    {
        countGameOvers = 0;
    }

    /// <summary>
    /// Возвращает нормальный ход времени и отмечает закрытие рекламы
    /// </summary>
    public static void OffSoundsMute()
    {
        // Restores time in case the game was paused for the ad.
        Time.timeScale = 1;

        // Needs Instance alive, since a static method cannot start a coroutine by itself.
        Instance.StartCoroutine(Coroutine_AdClosed());
    }
    #endregion

    #region Banner
    public void ShowBanner()
    {
        Appodeal.show(Appodeal.BANNER_BOTTOM);
        GameAnalytics.NewDesignEvent("ShowAd:BANNER_BOTTOM");
    }

    public void RemoveBanner()
    {
        Appodeal.hide(Appodeal.BANNER_BOTTOM);
    }
    #endregion

    /// <summary>
    /// Видео монетизация
    /// </summary>
    public class RewardedVideoListener : IRewardedVideoAdListener
    {
        #region Loading
        /// <summary>
        /// Успешная подгрузка видео
        /// </summary>
        public void onRewardedVideoLoaded(bool isPrecache)
        {
            print("Video loaded");
            JalsaZo.Ads.xAds.RewardedVideoStatus.Loaded?.Invoke();
            JalsaZo.Ads.xAds.RewardedVideoStatus.CanWatch = true;
        }

        /// <summary>
        /// Видео не грузится
        /// </summary>
        public void onRewardedVideoFailedToLoad()
        {
            print("Video failed");
        }

        /// <summary>
        /// Видео показалось
        /// </summary>
        public void onRewardedVideoShown()
        {
            print("Video shown");
            JalsaZo.Ads.xAds.RewardedVideoStatus.Opened?.Invoke();
            JalsaZo.Ads.xAds.RewardedVideoStatus.CanWatch = false;
        }

        /// <summary>
        /// Окно видео закрылось
        /// </summary>
        public void onRewardedVideoClosed(bool finished)
        {
            print("Video closed");
            OffSoundsMute();
        }

        /// <summary>
        /// Видео просмотрено до конца
        /// </summary>
        public void onRewardedVideoFinished(double amount, string name)
        {
            print("Reward: " + amount + " " + name);
            // Reward is granted only on finish, not on close, so skipping the video gives nothing.
            onVideoWatched?.Invoke();
        }

        /// <summary>
        /// Истёк срок загруженного видео
        /// </summary>
        public void onRewardedVideoExpired()
        {
            print("Video expiried");
        }
        #endregion
    }

    /// <summary>
    /// Полноэкранная монетизация
    /// </summary>
    public class InterstitialListener : IInterstitialAdListener
    {
        #region Loading
        /// <summary>
        /// Успешная подгрузка видео
        /// </summary>
        public void onInterstitialLoaded(bool isPrecache)
        {
            print("Interstitial loaded");
        }

        /// <summary>
        /// Видео не грузится
        /// </summary>
        public void onInterstitialFailedToLoad()
        {
            print("Interstitial failed");
        }

        /// <summary>
        /// Видео показалось
        /// </summary>
        public void onInterstitialShown()
        {
            print("Interstitial opened");
        }

        /// <summary>
        /// Окно видео закрылось
        /// </summary>
        public void onInterstitialClosed()
        {
            print("Interstitial closed");
            // Cleared after invoking so a later close event cannot run the same callback twice.
            onInterstitialWatched?.Invoke();
            onInterstitialWatched = null;
        }

        /// <summary>
        /// Нажали на рекламу
        /// </summary>
        public void onInterstitialClicked()
        {
            print("Interstitial clicked");
            OffSoundsMute();
        }

        /// <summary>
        /// Истёк срок загруженного видео
        /// </summary>
        public void onInterstitialExpired()
        {
            print("Video expiried");
        }
        #endregion
    }

    #region Coroutines
    /// <summary>
    /// AdClosed turns true half a second after the ad goes away, which keeps the tap that closed
    /// the ad from reaching the game.
    /// </summary>
    private static IEnumerator Coroutine_AdClosed()
    {
        yield return new WaitForSeconds(0.5f);
        AdClosed = true;
    }
    #endregion
}
