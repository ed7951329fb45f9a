// Stand-in for the Facebook SDK: initialization succeeds at once and each call is printed.
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            Debug.Log("[Facebook] initialized");
            onInitComplete();
        }

        public static void ActivateApp()
        {
            Debug.Log("[Facebook] app activated");
        }
    }
}
