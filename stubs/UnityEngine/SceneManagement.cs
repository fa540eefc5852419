// Stand-in for the Unity engine's scene loading: LoadScene and LoadSceneAsync run the builder the host registered for the scene's name.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal AsyncOperation() { }

        public bool isDone { get; private set; }
        public float progress { get; private set; }

        internal void Complete()
        {
            isDone = true;
            progress = 1f;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => PlayerLoop.LoadScene(sceneName, false);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => PlayerLoop.LoadScene(sceneName, true);
    }
}
