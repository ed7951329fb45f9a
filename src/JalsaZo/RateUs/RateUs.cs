/*
 * Opens a native rate-the-app prompt for this app's store page and routes the user's choice to a
 * callback. Without a callback, the choice only reaches the debug log.
 */
using UnityEngine;


namespace JalsaZo.RateUs
{
    public class RateUs
    {
        public static void Show(UnityEngine.Events.UnityAction<RateUsMessageState> Callback)
        {
            if (Callback == null)
                Callback = RateUsCallback;

            // Replaces the handler of an earlier prompt, so each choice runs only the latest callback.
            AndroidRateUsPopUp.OnRateUs = Callback;

            NativeRateUS RateUSController = new NativeRateUS("Like this game?", "Please rate to support future updates!");
            RateUSController.SetAppLink("market://details?id=" + Application.identifier);
            RateUSController.InitRateUS();
        }

        private static void RateUsCallback(RateUsMessageState state)
        {
            switch (state)
            {
                case RateUsMessageState.RATED:
                    Debug.Log("Rate Button pressed");
                    break;

                case RateUsMessageState.REMIND:
                    Debug.Log("Remind Button pressed");
                    break;

                case RateUsMessageState.DECLINED:
                    Debug.Log("Declined Button pressed");
                    break;
            }
        }
    }
}
