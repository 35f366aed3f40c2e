using UnityEngine;
using System.Collections;

namespace RenreVel
{
	public class PreloadGame : MonoBehaviour 
	{
        public string[] scenesToLoad;
        public string hotManagersScene = "HotManagers";

		IEnumerator Start()
		{
            // Persistent scene with managers
            SceneLoadManager.ForceLoadSceneAdditive(hotManagersScene);
            // The managers must exist before SceneLoadManager's static methods are used.
            yield return 0; // Managers' Awake() will be called after the next frame


            // Immediately start loading the game scene asynchronously, in the background.
            for (int i = 0; i < scenesToLoad.Length; i++)
            {
                // Scenes load one after another with a 1 s fade; only the first becomes the active
                // scene.
                yield return StartCoroutine(SceneLoadManager.WaitLoadSceneAdditive(scenesToLoad[i], 1, i==0));
            }

			SceneLoadManager.UnloadScene (gameObject.scene);
        }
    }
}
