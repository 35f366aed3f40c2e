using UnityEngine;
using UnityEngine.UI;

namespace RenreVel
{
    /// <summary>
    /// Static API over the one instance set in Awake; fades the alpha of the full-screen black Image on its
    /// object. A fade of 0 s snaps at once, and a new fade replaces one under way.
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class ScreenFadeManager : MonoBehaviour
    {
        private static ScreenFadeManager instance;

        private Image overlay;
        private Color fadeFrom;
        private Color fadeTo;
        private float fadeTime;
        private float timeInFade;

        private void Awake()
        {
            instance = this;
            overlay = GetComponent<Image>();
        }

        public static void FadeOutToBlack(float seconds)
        {
            instance.FadeTo(1, seconds);
        }

        public static void FadeIn(float seconds)
        {
            instance.FadeTo(0, seconds);
        }

        private void FadeTo(float alpha, float seconds)
        {
            fadeFrom = overlay.color;
            fadeTo = new Color(fadeFrom.r, fadeFrom.g, fadeFrom.b, alpha);
            fadeTime = seconds;
            timeInFade = 0;
            if (seconds <= 0)
            {
                overlay.color = fadeTo;
            }
        }

        private void Update()
        {
            if (timeInFade < fadeTime)
            {
                timeInFade += Time.deltaTime;
                overlay.color = Color.Lerp(fadeFrom, fadeTo, timeInFade / fadeTime);
            }
        }
    }
}
