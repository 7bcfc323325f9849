/*
 * Slides a progress panel in and out, feeds its eased slider and plays a particle burst when
 * loading finishes; each coroutine yields until its tween or effect time has passed, so callers
 * can yield on them in sequence.
 */
using System.Collections;

namespace DecorationCompression
{
    using UnityEngine;

    public class DSC_ProgressUI : MonoBehaviour
    {
        public IEnumerator CloseProgressUI()
        {
            GetComponent<TweenPosition>().PlayReverse();
            yield return new WaitForSeconds(GetComponent<TweenPosition>().duration);
            // The slider is reset to 0 only after the slide-out, so the drop is not seen.
            GetComponent<SliderEase>().SetTarget(0);
        }

        public IEnumerator OpenProgressUI()
        {
            GetComponent<TweenPosition>().PlayForward();
            yield return new WaitForSeconds(GetComponent<TweenPosition>().duration);
        }

        public IEnumerator ProgressDoneEffect()
        {
            var particleSystem = GetComponentInChildren<ParticleSystem>();
            particleSystem.Stop(true);
            particleSystem.Play();

            yield return new WaitForSeconds(0.3f);
        }

        public void SetSliderValue(float newValue)
        {
            GetComponent<SliderEase>().SetTarget(newValue);
        }
    }
}
