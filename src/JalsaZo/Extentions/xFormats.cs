using UnityEngine;


namespace JalsaZo.Extentions
{
    public static class xFormats
    {
        /// <summary>
        /// Countdown as minutes and seconds. Example: 299 gives "4:59", 30 gives "0:30".
        /// Negative counts as 0.
        /// </summary>
        public static string ToTime(float Seconds)
        {
            int total = Mathf.FloorToInt(Mathf.Max(0f, Seconds));
            return string.Format("{0}:{1:00}", total / 60, total % 60);
        }
    }
}
