/*
 * Fades the splash in over three seconds, plays its music, preloads nextLevel, and starts the
 * additive load of that scene one second before the music ends.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections;
using System.Collections.Generic;
using RenreVel;

public class SplashScreen : MonoBehaviour
{
    public AudioClip splashScreenMusic;
    public string nextLevel;

	void Awake()
	{
	}

	// Use this for initialization
	IEnumerator Start ()
    {
        // Analytics
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("platform", Application.platform.ToString());
        Analytics.CustomEvent("Game Start - Desktop", parameters);

		ScreenFadeManager.FadeOutToBlack(0f);
		ScreenFadeManager.FadeIn(3f);

		SoundManager.PlayOneShot(splashScreenMusic, 1f, 1f);

		SceneLoadManager.PreloadScene(nextLevel);
		// For example, a 4 s clip waits 3 s, so loading starts during the last second of music.
		yield return new WaitForSeconds(splashScreenMusic.length - 1.0f);
		StartCoroutine(SceneLoadManager.WaitLoadSceneAdditive(nextLevel, 3.0f, false));
	}

	// Update is called once per frame
	void Update () {

	}
}
