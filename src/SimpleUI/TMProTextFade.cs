/*
 * Fades the alpha of one TextMeshPro label between minAlpha and maxAlpha over fadeTime seconds,
 * keeping its RGB unchanged. Enabling the object starts a fade-in. StartFadeIn and StartFadeOut
 * both go through StartFadeCoroutine, which stops any running fade first, so at most one coroutine
 * writes the colour at a time.
 */
using TMPro;
using UnityEngine;
using System.Collections;

namespace SimpleUI
{
    public class TMProTextFade : MonoBehaviour
    {
        #region Serialized Variables

        [SerializeField] private TextMeshProUGUI TMProText;

        /// <summary>
        /// Seconds per fade. At zero or below, the loop never runs and the alpha jumps straight to
        /// the end value.
        /// </summary>
        [SerializeField] private float fadeTime;
        [SerializeField] private float maxAlpha = 1;
        [SerializeField] private float minAlpha;

        #endregion

        #region Private Variables

        /// <summary>
        /// Handle to the running fade, kept so the next fade can stop it. It is not cleared when a
        /// fade finishes on its own.
        /// </summary>
        private Coroutine fadeCoroutine;

        #endregion

        #region Unity Functions

        /// <summary>
        /// Runs on every enable, not just the first, so each re-activation restarts the fade-in
        /// from minAlpha.
        /// </summary>
        private void OnEnable()
        {
            StartFadeIn();
        }

        #endregion

        #region Functionality

        public void StartFadeIn()
        {
            StartFadeCoroutine(minAlpha, maxAlpha);
        }

        public void StartFadeOut()
        {
            StartFadeCoroutine(maxAlpha, minAlpha);
        }

        private void StartFadeCoroutine(float startAlpha, float endAlpha)
        {
            // Stopping first keeps an older fade from overwriting the alpha on later frames.
            StopFadeCoroutine();

            fadeCoroutine = StartCoroutine(FadeCoroutine(startAlpha, endAlpha));
        }

        private void StopFadeCoroutine()
        {
            if (fadeCoroutine != null)
            {
                StopCoroutine(fadeCoroutine);
                fadeCoroutine = null;
            }
        }

        /// <summary>
        /// Example: fadeTime 2 at 0.5s per frame gives t = 0.25, 0.5, 0.75, 1. Lerp clamps t, so a
        /// last frame that overshoots still lands on endAlpha.
        /// </summary>
        private IEnumerator FadeCoroutine(float startAlpha, float endAlpha)
        {
            TMProText.color = new Color(TMProText.color.r, TMProText.color.g, TMProText.color.b, startAlpha);
            float timePast = 0;

            while(timePast < fadeTime)
            {
                timePast += Time.deltaTime;

                float currentAlpha = Mathf.Lerp(startAlpha, endAlpha, timePast / fadeTime);

                TMProText.color = new Color(TMProText.color.r, TMProText.color.g, TMProText.color.b, currentAlpha);

                yield return null;
            }

            // Sets the exact end alpha after the loop, even when the loop was skipped.
            TMProText.color = new Color(TMProText.color.r, TMProText.color.g, TMProText.color.b, endAlpha);
        }

        #endregion
    }   
}
