using UnityEngine;


namespace JalsaZo.Device
{
    public static class xVibration
    {
        public enum VibroType { Light, Medium, Heavy }
        /// <summary>
        /// This flag is separate from Settings.VibroOn and starts false, so nothing vibrates until
        /// it is set.
        /// </summary>
        public static bool VibroOn = false;

        /// <summary>
        /// These run on the first use of the class and look up the Android vibrator service through
        /// JNI; on other platforms they stay null.
        /// </summary>
        public static AndroidJavaClass unityPlayer = isAndroid() ? new AndroidJavaClass("com.unity3d.player.UnityPlayer") : null;
        public static AndroidJavaObject currentActivity = unityPlayer?.GetStatic<AndroidJavaObject>("currentActivity");
        public static AndroidJavaObject vibrator = currentActivity?.Call<AndroidJavaObject>("getSystemService", "vibrator");

        /// <summary> 
        /// Call vibrator.
        /// UnityEngine.Handheld.Vibrate()
        /// </summary>
        public static void Vibrate()
        {
            if (!VibroOn)
                return;

            UnityEngine.Handheld.Vibrate();
        }

        /// <summary> 
        /// Call vibrator, with vibrate optinos. (Check System.VibrationEffect)
        /// TapticManager is using for IOS devices
        /// </summary>
        public static void Vibrate(VibroType Type)
        {
            if (!VibroOn)
                return;

            if (isAndroid())
            {
                switch (Type)
                {
                    // These pulse lengths are in milliseconds.
                    case VibroType.Light: Vibrate(35L); break;
                    case VibroType.Medium: Vibrate(45L); break;
                    case VibroType.Heavy: Vibrate(60L); break;
                }
            }
            else
            {
                if (TapticPlugin.TapticManager.IsSupport())
                    switch (Type)
                    {
                        case VibroType.Light: TapticPlugin.TapticManager.Impact(TapticPlugin.ImpactFeedback.Light); break;
                        case VibroType.Medium: TapticPlugin.TapticManager.Impact(TapticPlugin.ImpactFeedback.Medium); break;
                        case VibroType.Heavy: TapticPlugin.TapticManager.Impact(TapticPlugin.ImpactFeedback.Heavy); break;
                    }
                else
                    UnityEngine.Handheld.Vibrate();
            }
        }

        /// <summary>
        /// Call the vibrator.
        /// </summary>
        /// <param name="milliseconds">
        /// The number of milliseconds to vibrate.
        /// </param>
        public static void Vibrate(long milliseconds)
        {
            if (!VibroOn)
                return;

            // This calls the Android vibrator with no platform check.
            vibrator.Call("vibrate", milliseconds);
        }

        /// <summary>
        /// Call the vibrator with a pattern.
        /// </summary>
        /// <param name="repeat">
        /// Index into pattern at which to repeat, or -1 if you don't want to repeat.
        /// </param>
        /// <param name="pattern">
        /// An array of longs of times to turn the vibrator on or off.
        /// </param>
        private static void Vibrate(long[] pattern, int repeat)
        {
            if (!VibroOn)
                return;

            if (isAndroid())
                vibrator.Call("vibrate", pattern, repeat);
            else
                UnityEngine.Handheld.Vibrate();
        }

        /// <summary> 
        /// Check whether the device has a vibrator.
        /// </summary>
        public static bool HasVibrator()
        {
            return isAndroid();
        }

        /// <summary>
        /// Call the vibrator to cancel.
        /// </summary>
        private static void Cancel()
        {
            if (isAndroid())
                vibrator.Call("cancel");
        }

        private static bool isAndroid()
        {
            return Application.platform == RuntimePlatform.Android;
        }
    }
}
