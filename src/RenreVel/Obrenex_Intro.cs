/*
 * Plays the intro. It stops looping sounds, logs a start event with the platform name and plays
 * the music. It then preloads nextScene with activation held back, waits six seconds, activates
 * that scene behind a three-second fade and unloads its own scene.
 */
using UnityEngine;
using System.Collections;

namespace RenreVel
{

    public class Obrenex_Intro : MonoBehaviour
    {
        public AudioClip music;
        public string nextScene;
        public float fadeOutTime;

        private IEnumerator Start()
        {
			SoundManager.StopAllLoops(0.5f);

			// Custom log
			var parameters = new System.Collections.Generic.Dictionary<string,object> ();
			parameters.Add ("platform", Application.platform.ToString());
			UnityEngine.Analytics.Analytics.CustomEvent("Game Start",parameters);

			SoundManager.PlayOneShot(music, 1f, 1f);

            // Waits one frame before starting the preload.
            yield return 1;

            // Start preloading the game
			SceneLoadManager.PreloadScene(nextScene);

            // Wait until the 'OBRENEX' block is done playing
            yield return new WaitForSeconds(6);

			yield return StartCoroutine(SceneLoadManager.WaitLoadSceneAdditive(nextScene, 3, true));

			SceneLoadManager.UnloadScene (gameObject.scene);
        }

        private void Update()
        {
        }
    }
}
