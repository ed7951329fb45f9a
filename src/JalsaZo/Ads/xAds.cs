using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace JalsaZo.Ads
{
    public class xAds
    {
        public struct xAdsWatchedStatus
        {
            public bool CanWatch;
            public UnityAction Loaded, Opened;
        }

        /// <summary>
        /// Because this is a field, += on its delegates changes the stored struct rather than a
        /// copy.
        /// </summary>
        public static xAdsWatchedStatus RewardedVideoStatus;

        /// <summary>
        /// Needs a Button on the same GameObject. Awake fetches it before Start uses it.
        /// </summary>
        public class xAdsButton : MonoBehaviour
        {
            Button myButton;

            void Awake()
            {
                myButton = GetComponent<Button>();
            }

            void Start()
            {
                // CanWatch is read once here. Later changes arrive only through Loaded and Opened.
                myButton.interactable = xAds.RewardedVideoStatus.CanWatch;
                // Each started button adds handlers to the static delegates, and nothing here
                // removes them.
                xAds.RewardedVideoStatus.Loaded += () =>
                {
                    myButton.interactable = true;
                };
               
                xAds.RewardedVideoStatus.Opened += () =>
                {
                    myButton.interactable = false;
                };
                
            }
        }
    }
}
