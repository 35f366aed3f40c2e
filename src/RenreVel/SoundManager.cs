using UnityEngine;
using System.Collections;

namespace RenreVel
{
    /// <summary>
    /// Static API over the one instance set in Awake; one-shot sounds play through the manager's own source.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class SoundManager : MonoBehaviour
    {
        private static SoundManager instance;

        private AudioSource source;

        private void Awake()
        {
            instance = this;
            source = GetComponent<AudioSource>();
        }

        public static void PlayOneShot(AudioClip clip, float volume, float pitch)
        {
            instance.source.pitch = pitch;
            instance.source.PlayOneShot(clip, volume);
        }

        /// <summary>
        /// Fades every looping source that is playing to silence over fadeTime, then stops it.
        /// </summary>
        public static void StopAllLoops(float fadeTime)
        {
            foreach (AudioSource loop in FindObjectsOfType<AudioSource>())
            {
                if (loop.isPlaying && loop.loop)
                {
                    instance.StartCoroutine(FadeOutAndStop(loop, fadeTime));
                }
            }
        }

        private static IEnumerator FadeOutAndStop(AudioSource loop, float fadeTime)
        {
            float startVolume = loop.volume;
            for (float time = 0; time < fadeTime; time += Time.deltaTime)
            {
                loop.volume = startVolume * (1 - time / fadeTime);
                yield return null;
            }
            loop.volume = 0;
            loop.Stop();
        }
    }
}
