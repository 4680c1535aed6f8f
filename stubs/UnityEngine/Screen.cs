// Stand-in for the Unity engine's Screen: a fixed portrait 1080x1920 screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }

        /// <summary>Kept as set (SleepTimeout.NeverSleep or a number of seconds).</summary>
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
}
