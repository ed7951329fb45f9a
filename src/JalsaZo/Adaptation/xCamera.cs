using UnityEngine;


namespace JalsaZo.Adaptation
{
    public static class xCamera
    {
        /// <summary>
        /// Fits an orthographic camera so its view is Width world units wide on this screen.
        /// Example: width 10 on a 9:16 screen gives size 10 / 0.5625 / 2 = 8.89.
        /// </summary>
        public static void AdaptWidth(Camera Target, float Width)
        {
            Target.orthographicSize = Width / Target.aspect / 2f;
        }
    }
}
