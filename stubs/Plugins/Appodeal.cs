// Stand-in for the Appodeal ads SDK: no ads are shown, each call is printed and the listeners are
// called at once, in the order the SDK calls them.
using UnityEngine;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int BANNER_BOTTOM = 2;
        public const int REWARDED_VIDEO = 4;

        private static IRewardedVideoAdListener rewardedListener;
        private static IInterstitialAdListener interstitialListener;

        public static void initialize(string appKey, int adTypes)
        {
            Debug.Log("[Appodeal] initialized with key " + appKey + ", ad types " + adTypes);
        }

        /// <summary>
        /// A rewarded video is watched to the end at once: shown, finished, closed, then the next
        /// one reports loaded.
        /// </summary>
        public static bool show(int adTypes)
        {
            if ((adTypes & BANNER_BOTTOM) != 0)
                Debug.Log("[Appodeal] banner shown at the bottom");

            if ((adTypes & INTERSTITIAL) != 0)
            {
                Debug.Log("[Appodeal] interstitial shown");
                interstitialListener.onInterstitialShown();
                interstitialListener.onInterstitialClosed();
            }

            if ((adTypes & REWARDED_VIDEO) != 0)
            {
                Debug.Log("[Appodeal] rewarded video shown");
                rewardedListener.onRewardedVideoShown();
                rewardedListener.onRewardedVideoFinished(1, "reward");
                rewardedListener.onRewardedVideoClosed(true);
                rewardedListener.onRewardedVideoLoaded(false);
            }

            return true;
        }

        public static void hide(int adTypes)
        {
            Debug.Log("[Appodeal] banner hidden");
        }

        /// <summary>
        /// A rewarded video is ready as soon as someone listens.
        /// </summary>
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            rewardedListener = listener;
            rewardedListener.onRewardedVideoLoaded(false);
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
            interstitialListener = listener;
        }
    }
}

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded(bool isPrecache);
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoClosed(bool finished);
        void onRewardedVideoFinished(double amount, string name);
        void onRewardedVideoExpired();
    }

    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded(bool isPrecache);
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClosed();
        void onInterstitialClicked();
        void onInterstitialExpired();
    }
}
