// Stands in for UnityEngine.SceneManagement (SceneManager, Scene): a scene is built from the stand-in's table at frame end.
using UnityEngine.Host;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Loop.LoadScene(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Loop.s_Scene };
        }
    }
}
