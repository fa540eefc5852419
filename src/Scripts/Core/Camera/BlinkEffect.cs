/*
 * Camera image effect that drives one float property on a post-processing material through two
 * timed phases: a rise along riseCurve, then a fade along fadeCurve, then back to zero. Blink
 * starts the coroutine. The coroutine enables the component so OnRenderImage passes every frame
 * through the material, and disables it again when the fade ends. Enabling also runs OnEnable,
 * which sets the property to zero before the first curve value is written.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

namespace Synovik.Core.Camera
{
    public class BlinkEffect : MonoBehaviour
    {
        [SerializeField] private Material blinkMaterial;
        [SerializeField] private string blinkProgressName;

        /// <summary>
        /// The inspector minimum keeps both durations above zero, so the divisions by riseDuration
        /// and fadeDuration below can't divide by zero.
        /// </summary>
        [SerializeField, MinValue(0.05f)] private float riseDuration;
        [SerializeField] private AnimationCurve riseCurve;
            
        [SerializeField, MinValue(0.05f)] private float fadeDuration;
        [SerializeField] private AnimationCurve fadeCurve;

        private void OnEnable()
        {
            blinkMaterial.SetFloat(blinkProgressName, 0);
        }

        [Button("Blink")]
        public void Blink()
        {
            StartCoroutine(BlinkCourutine());
        }

        private IEnumerator BlinkCourutine()
        {
            enabled = true;
            float currentDuration = 0;
            while (currentDuration < riseDuration)
            {
                // The curve is sampled at normalized time in 0..1, so the final sample can fall
                // just short of the curve's end value.
                blinkMaterial.SetFloat(blinkProgressName, riseCurve.Evaluate( currentDuration / riseDuration));
                currentDuration += Time.deltaTime;
                yield return null;
            }

            // Keeps the time that overshot the rise phase, so the fade does not restart from zero.
            // For example, riseDuration 0.3 with 0.32 elapsed starts the fade at 0.02.
            currentDuration -= riseDuration;
            while (currentDuration < fadeDuration)
            {
                blinkMaterial.SetFloat(blinkProgressName, fadeCurve.Evaluate( currentDuration / fadeDuration));
                currentDuration += Time.deltaTime;
                yield return null;
            }

            // Zeroes the property before disabling, so the material is left in its resting state.
            blinkMaterial.SetFloat(blinkProgressName, 0);
            enabled = false;
        }

        void OnRenderImage(RenderTexture src, RenderTexture dest) {
            Graphics.Blit(src, dest, blinkMaterial);
        }
    }

}
