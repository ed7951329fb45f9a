using System.Collections.Generic;
using UnityEngine;


namespace JalsaZo
{
    /// <summary>
    /// Knows the screen's shape and keeps the adapters that react to it.
    /// </summary>
    public static class ScreenController
    {
        private static List<ScreenAdapter> myAdapters = new List<ScreenAdapter>();

        /// <summary>
        /// At least as tall as an iPhone X screen (2436 x 1125).
        /// </summary>
        public static bool ThisIsXScreen
        {
            get { return (float)Screen.height / Screen.width >= 2436f / 1125f; }
        }

        /// <summary>
        /// No taller than a 4:3 screen.
        /// </summary>
        public static bool ThisIsIPad
        {
            get { return (float)Screen.height / Screen.width <= 4f / 3f; }
        }

        public static void AddAdapter(ScreenAdapter Adapter)
        {
            myAdapters.Add(Adapter);
        }
    }
}
