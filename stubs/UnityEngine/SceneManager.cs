// Stand-in for the Unity engine's SceneManagement: the two scenes are stand-in descriptions
// (Scenes/*.json), switched on a later frame of the player loop.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.s_activeScene };
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Engine.LoadSceneAsync(sceneName);
        }
    }
}
