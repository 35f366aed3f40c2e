/*
 * Loads and unloads scenes additively through static methods that act on the last SceneLoadManager
 * to run Awake. PreloadScene starts an async load with activation held back and records it in
 * preloadMap. ActivateScene releases that load, waits for it and drops the entry. The Wait
 * coroutines wrap this in a fade to black and back, and can make the scene the active one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace RenreVel
{
    public class SceneLoadManager : MonoBehaviour
    {
        /// <summary>
        /// Every static method dereferences this, so none may be called before a SceneLoadManager
        /// has awoken.
        /// </summary>
        private static SceneLoadManager instance;

		private Dictionary<string, AsyncOperation> preloadMap = new Dictionary<string, AsyncOperation> ();

        private void Awake()
        {
            instance = this;
        }

        public static void PreloadScene(string sceneName)
        {
			// A name already in the map keeps its first operation, so repeated preloads start only
			// one load.
			if (!instance.preloadMap.ContainsKey (sceneName)) {
				AsyncOperation async = SceneManager.LoadSceneAsync (sceneName, LoadSceneMode.Additive);
				async.allowSceneActivation = false;

				instance.preloadMap.Add (sceneName, async);
			}
        }

        public static IEnumerator ActivateScene(string sceneName)
        {
            PreloadScene(sceneName);

			instance.preloadMap [sceneName].allowSceneActivation = true;

            // While activation is held back, Unity never marks the operation done, so this loop
            // ends only after the flag above is set and the load finishes.
            while (!IsScenePreloaded(sceneName))
            {
                yield return 0;
            }

            // This removal is required so that a scene can be unloaded when LoadLevelAsync isn't used.
            // WaitLoadSceneAdditive / WaitReloadSceneAdditive is an example of that. When this is required,
            // it also makes sense to remove this during 'teardown' for the same reason.
            instance.preloadMap.Remove(sceneName);
        }

        public static bool IsScenePreloaded(string sceneName)
        {
            return instance.preloadMap.ContainsKey(sceneName) && instance.preloadMap[sceneName].isDone;
        }

        public static bool IsSceneActive(string sceneName)
        {
            return SceneManager.GetSceneByName(sceneName).isLoaded;
        }

        public static IEnumerator WaitLoadSceneAdditive(string sceneName, float fadeTime = 1, bool forceActiveScene = false)
        {
			// An already-loaded scene returns at once, with no fade and no change of active scene.
			if (IsSceneActive (sceneName)) {
				yield break;
			}
            PreloadScene(sceneName);
            
            // fadeTime is split in halves. With 3, the screen fades to black over 1.5 s, the scene
            // is activated after that wait, and the 1.5 s fade back in is not awaited.
            if (fadeTime > 0)
            {
                ScreenFadeManager.FadeOutToBlack(fadeTime * 0.5f);
                yield return new WaitForSeconds(fadeTime * 0.5f);
            }

            yield return instance.StartCoroutine(ActivateScene(sceneName));

            if (forceActiveScene)
            {
                SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
            }
            if (fadeTime > 0)
            {
                ScreenFadeManager.FadeIn(fadeTime * 0.5f);
            }
        }
        
        /// <summary>
        /// Reloads the scene additively.
        /// </summary>
        /// <returns>The reload scene additively.</returns>
        /// <param name="sceneName">Scene name.</param>
        /// <param name="fadeTime">Fade time.</param>
        /// 
        public static IEnumerator WaitReloadSceneAdditive(string sceneName, float fadeTime = 1, bool forceActiveScene = false)
        {
			// Runs on the manager so the reload keeps going even if the caller's object is
			// destroyed by the unload.
			yield return instance.StartCoroutine (instance.WaitReloadSceneAdditive_impl (sceneName, fadeTime, forceActiveScene));
		}

        private IEnumerator WaitReloadSceneAdditive_impl(string sceneName, float fadeTime, bool forceActiveScene)
        {
			if (fadeTime > 0)
			{
				ScreenFadeManager.FadeOutToBlack(fadeTime * 0.5f);
				yield return new WaitForSeconds(fadeTime * 0.5f);
			}

			// The unload is not awaited. After one frame, ActivateScene starts a fresh load unless
			// the map still holds an entry for this name.
			SceneManager.UnloadSceneAsync (sceneName);
			yield return 1;
			yield return instance.StartCoroutine(ActivateScene(sceneName));

			if (forceActiveScene)
			{
				SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
			}

			if (fadeTime > 0)
			{
				ScreenFadeManager.FadeIn(fadeTime * 0.5f);
			}
		}
        
        /// <summary>
        /// Force loading the scene syncrhonously
        /// </summary>
        /// <returns>The load scene additive.</returns>
        /// <param name="sceneName">Scene name.</param>
        /// 
        public static void ForceLoadSceneAdditive(string sceneName)
        {
            if (SceneManager.GetSceneByName(sceneName).isLoaded)
            {
                // Already loaded, don't need to do anything
                return;
            }

			// Synchronous load; the scene's objects become available on the next frame.
			SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
		}
		      
        public static void UnloadScene(string sceneName)
        {
			// Leaves preloadMap untouched, so a pending entry for the same name remains.
			SceneManager.UnloadSceneAsync(sceneName);
		}

		public static void UnloadScene(Scene scene)
		{
			SceneManager.UnloadSceneAsync(scene);
		}
	}
}
