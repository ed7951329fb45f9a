/*
 * Keeps rewarded-video availability in one shared static status and mirrors it onto UI buttons. Ad
 * code sets CanWatch and invokes the Loaded and Opened delegates. Each xAdsButton takes its
 * starting state from CanWatch, then becomes interactable on Loaded and non-interactable on
 * Opened.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace JalsaZo.Ads
{
    public class xAds
    {
        public struct xAdsWatchedStatus
        {
            /// <summary>
            /// Each button reads this only once, in Start. After that, changes reach a button only
            /// through the Loaded and Opened delegates.
            /// </summary>
            public bool CanWatch;
            public UnityAction Loaded, Opened;
        }

        public static xAdsWatchedStatus RewardedVideoStatus;

        public class xAdsButton : MonoBehaviour
        {
            Button myButton;
            UnityAction onLoaded, onOpened;

            void Awake()
            {
                // Awake runs before Start, so the Button is fetched before Start uses it. This
                // needs a Button component on the same GameObject.
                myButton = GetComponent<Button>();
            }

            void Start()
            {
                myButton.interactable = xAds.RewardedVideoStatus.CanWatch;
                // Each started button adds handlers to the static delegates; OnDestroy removes them.
                xAds.RewardedVideoStatus.Loaded += onLoaded = () =>
                {
                    myButton.interactable = true;
                };
               
                xAds.RewardedVideoStatus.Opened += onOpened = () =>
                {
                    myButton.interactable = false;
                };
                
            }

            void OnDestroy()
            {
                xAds.RewardedVideoStatus.Loaded -= onLoaded;
                xAds.RewardedVideoStatus.Opened -= onOpened;
            }
        }
    }
}
