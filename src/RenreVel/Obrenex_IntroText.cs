/*
 * Fades a Text and/or Image on the same object in and then out, using the FSM states Hidden,
 * FadeIn and FadeOut in turn. Each state's start coroutine waits and then requests the next state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace RenreVel
{

    public class Obrenex_IntroText : FSM
    {
        public float FadeInTime;
        public float fadeOutTime;

        private Text text;
        private Image image;
        private Color startColor;
        private Color endColor;

        private void Awake()
        {
            text = GetComponent<Text>();
            image = GetComponent<Image>();

            if (text != null)
            {
                startColor = text.color;
                endColor = new Color(startColor.r, startColor.g, startColor.b, 0.0f);
                // The original text colour is kept in startColor as the fade-in target, and the
                // text starts fully transparent.
                text.color = endColor;
            }

            if (image != null)
            {
                image.color = new Color(1, 1, 1, 0);
            }

            // Needed because this Awake hides FSM.Awake; without it no initial state is requested
            // and nothing ever fades in.
            base.Awake(); //use base if we're inheriting from
        }

        protected override IEnumerator InitStart()
        {
            Go(HiddenStart, HiddenUpdate);
            yield break;
        }

        protected override void InitUpdate()
        {
            //do nothing
        }

        private IEnumerator HiddenStart()
        {
            yield return new WaitForSeconds(FadeInTime);

            Go(FadeInStart, FadeInUpdate);
            yield break;
        }

        private void HiddenUpdate()
        {

        }

        private IEnumerator FadeInStart()
        {
            // The wait is the difference of the two times, so fadeOutTime is measured from when
            // Hidden began. With FadeInTime 1 and fadeOutTime 4, fading in starts about 1 s in and
            // fading out about 4 s in, plus a tick for each switch.
            yield return new WaitForSeconds(fadeOutTime - FadeInTime);

            Go(FadeOutStart, FadeOutUpdate);
            yield break;
        }

        private void FadeInUpdate()
        {
            if (text != null)
            {
                // Each frame moves 3 × deltaTime of the remaining gap, about 5% at 60 fps, so
                // alpha approaches its target without quite reaching it.
                text.color = Color.Lerp(text.color, startColor, 3.0f * Time.deltaTime);
            }
            if (image != null)
            {
                image.color = Color.Lerp(image.color, Color.white, 3.0f * Time.deltaTime);
            }

        }

        /// <summary>
        /// FadeOut is the final state. Its update keeps running, and the text fades faster than the
        /// image.
        /// </summary>
        private IEnumerator FadeOutStart()
        {
            yield break;
        }

        private void FadeOutUpdate()
        {
            if (text != null)
            {
                text.color = Color.Lerp(text.color, endColor, 5.0f * Time.deltaTime);
            }
            if (image != null)
            {
                image.color = Color.Lerp(image.color, new Color(1, 1, 1, 0), 3.0f * Time.deltaTime);
            }
        }
    }
}
