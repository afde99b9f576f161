// Stands in for UnityEngine.SceneManagement (SceneManager, Scene) and UnityEngine.AsyncOperation: scenes are built from the stand-in's table at frame end.
using UnityEngine.Host;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }
    }
}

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
            Loop.LoadScene(sceneName, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Loop.LoadScene(sceneName, op);
            return op;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Loop.s_Scene };
        }
    }
}
