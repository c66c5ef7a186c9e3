/*
 * Switches scenes either synchronously or through an asynchronous load coroutine on Main, and in
 * both cases runs the callback one frame after loading. The requested name is recorded at once, so
 * getCurSceneName reports the target scene even before the load completes. It falls back to the
 * active scene only when no change has been requested.
 */
using UnityEngine;
using System.Collections;

namespace LuaFramework {
    public class SceneManager
    {
        public SceneManager()
        {
        }

        private static string _curSceneName;

        public static void changeScene(string sceneName, bool isAsync, System.Action callback)
        {
            _curSceneName = sceneName;
            if (isAsync)
            {
                Main.inst.StartCoroutine(_changeSceneAsync(sceneName, callback));
            }
            else
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
                Main.inst.StartCoroutine(_delayFrame(callback));
            }
        }

        private static IEnumerator _changeSceneAsync(string sceneName, System.Action callback)
        {
            yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName);
            yield return _delayFrame(callback);
        }

        private static IEnumerator _delayFrame(System.Action callback)
        {
           // Waiting one frame lets a synchronous LoadScene, which completes at the end of the
           // frame, finish before the callback runs.
           yield return null;
          if (null != callback ) {
                callback();
            }
        }

        public static string getCurSceneName() {
            if (string.IsNullOrEmpty(_curSceneName))
            { 
                return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
            }
            return _curSceneName;

        }
    }
}
