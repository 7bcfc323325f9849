/*
 * Moves a UIProgressBar's value toward a target clamped to 0..1, starting from the bar's current
 * value, along an ease-out curve over the duration. Init sets a value at once and cancels any
 * ease. The setters return this so calls can be chained.
 */
using UnityEngine;

/// <summary>
/// Eases the slider or progress bar on its object from the value it shows to a target, over a duration, in the frame loop.
/// </summary>
[RequireComponent(typeof(UIProgressBar))]
public class SliderEase : MonoBehaviour
{
    public float defaultDuration = 0.5f;

    private UIProgressBar _bar;
    private float _from;
    private float _target;
    private float _duration;
    private float _elapsed;
    private bool _easing;

    private UIProgressBar Bar
    {
        get
        {
            if (_bar == null)
            {
                _bar = GetComponent<UIProgressBar>();
            }
            return _bar;
        }
    }

    public SliderEase Init(float value = 0f)
    {
        _easing = false;
        _target = Mathf.Clamp01(value);
        Bar.value = _target;
        return this;
    }

    public SliderEase Reset()
    {
        return Init(0f);
    }

    public SliderEase SetTarget(float target)
    {
        return SetTarget(target, defaultDuration);
    }

    public SliderEase SetTarget(float target, float duration)
    {
        // Starting from the shown value lets a new target take over smoothly in the middle of an
        // ease.
        _from = Bar.value;
        _target = Mathf.Clamp01(target);
        _duration = duration;
        _elapsed = 0f;
        _easing = true;
        // A zero or negative duration jumps to the target, so Update never divides by zero.
        if (_duration <= 0f)
        {
            FinishInstantly();
        }
        return this;
    }

    public void FinishInstantly()
    {
        _easing = false;
        Bar.value = _target;
    }

    private void Update()
    {
        if (!_easing)
        {
            return;
        }

        _elapsed += Time.deltaTime;
        float t = Mathf.Clamp01(_elapsed / _duration);
        // The curve 1-(1-t)² starts fast and slows down; at t = 0.5 the bar has covered 75% of the
        // distance.
        Bar.value = Mathf.Lerp(_from, _target, 1f - (1f - t) * (1f - t));
        if (t >= 1f)
        {
            // Stops the ease and lands exactly on the target.
            FinishInstantly();
        }
    }
}
