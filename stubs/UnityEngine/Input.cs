// Stand-in for the Unity engine's Input: no device; a tap or the back key that the stand-in's
// player loop was given shows for one frame.
using System;

namespace UnityEngine
{
    public static class Input
    {
        private static Vector3? s_pendingTap;
        private static bool s_pendingBack;
        private static Vector3? s_tap;
        private static bool s_back;
        private static Vector3 s_mouse;

        public static Vector3 mousePosition { get { return s_mouse; } }

        /// <summary>
        /// Any button name but Fire1 gives false here, unlike Unity, which throws for a name not
        /// set up in the input manager.
        /// </summary>
        public static bool GetButtonUp(string buttonName) { return buttonName == "Fire1" && s_tap.HasValue; }
        public static bool GetKeyUp(KeyCode key) { return key == KeyCode.Escape && s_back; }

        internal static void SetTap(Vector3 screenPosition) { s_pendingTap = screenPosition; }
        internal static void SetBack() { s_pendingBack = true; }

        internal static void BeginFrame()
        {
            s_tap = s_pendingTap;
            s_back = s_pendingBack;
            s_pendingTap = null;
            s_pendingBack = false;
            if (s_tap.HasValue)
                s_mouse = s_tap.Value;
        }

        internal static void EndFrame()
        {
            s_tap = null;
            s_back = false;
        }

        internal static void Clear()
        {
            s_pendingTap = null;
            s_pendingBack = false;
            EndFrame();
            s_mouse = Vector3.zero;
        }
    }
}
