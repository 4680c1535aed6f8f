// Stand-in for the Unity engine's Application: the game's version, an English device, OpenURL
// printed, Quit asked of the stand-in's player loop.
namespace UnityEngine
{
    public static class Application
    {
        public static string version { get { return "1.0.0"; } }
        public static string identifier { get { return "com.example.idlerpg"; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static int targetFrameRate { get; set; }

        public static void OpenURL(string url) { Debug.Log("[OpenURL] " + url); }

        public static void Quit() { Engine.RequestQuit(); }
    }
}
