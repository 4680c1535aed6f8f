// Stand-in for the Unity engine's Time: a fixed frame of 1/60 s on the stand-in's player loop.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return Engine.kFrameTime; } }
        public static float time { get { return Engine.s_time; } }
    }
}
