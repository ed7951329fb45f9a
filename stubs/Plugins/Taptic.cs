// Stand-in for the iOS Taptic Engine plugin: there is no taptic engine here, impacts are printed.
using UnityEngine;

namespace TapticPlugin
{
    public enum ImpactFeedback { Light, Medium, Heavy }

    public static class TapticManager
    {
        public static bool IsSupport()
        {
            return false;
        }

        public static void Impact(ImpactFeedback feedback)
        {
            Debug.Log("[Taptic] impact " + feedback);
        }
    }
}
