using UnityEngine;
#if UNITY_IOS
using UnityEngine.iOS;
#endif


public class iOSReviewRequest
{
	public static void Request()
	{
#if UNITY_IOS

		if (PlayerPrefs.GetInt("reviewed", 0) == 0) {
			int count = PlayerPrefs.GetInt ("reviewCount", 0);
			if (count > 2) {
                PlayerPrefs.SetInt ("reviewed", 1);
				Device.RequestStoreReview ();
			} else {
				PlayerPrefs.SetInt ("reviewCount", count + 1);
			}
		}
#endif
	}
}
