// Stand-in for the Unity engine (host): scenes by name (a scene loads empty; sceneLoaded handlers build its objects).
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }

        public string name { get; }
    }

    public static class SceneManager
    {
        static Scene active = new Scene("");

        /// <summary>Raised after a load has destroyed the old scene's objects.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static void ResetScenes()
        {
            active = new Scene("");
            sceneLoaded = null;
        }

        internal static void Activate(string name)
        {
            active = new Scene(name);
            Action<Scene, LoadSceneMode> handlers = sceneLoaded;
            if (handlers == null)
            {
                return;
            }
            foreach (Action<Scene, LoadSceneMode> h in handlers.GetInvocationList())
            {
                try
                {
                    h(active, LoadSceneMode.Single);
                }
                catch (Exception e)
                {
                    FrameDriver.LogException(e);
                }
            }
        }

        public static Scene GetActiveScene() => active;

        // At the end of the current frame, or at once when called outside a frame.
        public static void LoadScene(string sceneName) { FrameDriver.LoadScene(sceneName, null); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            FrameDriver.LoadScene(sceneName, op);
            return op;
        }
    }
}
