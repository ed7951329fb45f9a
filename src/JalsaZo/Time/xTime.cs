using UnityEngine;


namespace JalsaZo.Time
{
    public static class xTime
    {
        /// <summary>
        /// Measures time away from the game: Start marks the moment, Load tells how long ago it was.
        /// </summary>
        public static class AFK
        {
            public enum AFKSessionParam { Minuts }

            private const string startTimeKey = "AFKStartTime";

            /// <summary>
            /// Saves the current moment as unix seconds, kept as text.
            /// </summary>
            public static void Start()
            {
                PlayerPrefs.SetString(startTimeKey, System.DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
            }

            /// <summary>
            /// Whole minutes since Start, or 0 when Start never ran. Minuts is the only unit.
            /// </summary>
            public static long Load(AFKSessionParam Param)
            {
                if (!PlayerPrefs.HasKey(startTimeKey))
                    return 0;

                long startTime = long.Parse(PlayerPrefs.GetString(startTimeKey, "0"));
                return (System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() - startTime) / 60;
            }
        }
    }
}
