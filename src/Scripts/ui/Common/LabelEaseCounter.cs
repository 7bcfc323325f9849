/*
 * Eases the integer on a UILabel from the value last shown to a target, interpolating linearly
 * each frame and rounding, until the duration ends. Show is the only path that writes to the
 * label: it stores _current and formats through _display. Because of that, SetTarget starts from
 * whatever is on screen, even in the middle of an ease. Init jumps straight to a value and stops
 * any ease.
 */
using System;
using UnityEngine;

/// <summary>
/// Counts the number shown on its label up or down to a target over a duration, in the frame loop,
/// writing each step through a display function (the plain number by default).
/// </summary>
[RequireComponent(typeof(UILabel))]
public class LabelEaseCounter : MonoBehaviour
{
    public float defaultDuration = 1f;

    private UILabel _label;
    private Func<int, string> _display;
    private int _from;
    private int _current;
    private int _target;
    private float _duration;
    private float _elapsed;
    private bool _easing;

    private UILabel Label
    {
        get
        {
            if (_label == null)
            {
                _label = GetComponent<UILabel>();
            }
            return _label;
        }
    }

    public void Init(int value, Func<int, string> display = null)
    {
        if (display != null)
        {
            // A null display keeps the earlier function instead of resetting to plain numbers.
            _display = display;
        }
        _easing = false;
        _target = value;
        Show(value);
    }

    public void SetDisplayFunction(Func<int, string> display)
    {
        _display = display;
        Show(_current);
    }

    public void SetTarget(int target)
    {
        SetTarget(target, defaultDuration);
    }

    public void SetTarget(int target, float duration)
    {
        _from = _current;
        _target = target;
        _duration = duration;
        _elapsed = 0f;
        _easing = true;
        // A zero or negative duration, or no change, shows the target at once, which also keeps
        // Update from dividing by zero.
        if (_duration <= 0f || _from == _target)
        {
            _easing = false;
            Show(_target);
        }
    }

    private void Update()
    {
        if (!_easing)
        {
            return;
        }

        _elapsed += Time.deltaTime;
        float t = Mathf.Clamp01(_elapsed / _duration);
        // For example, easing from 0 to 100 over 1 s shows 25 after 0.25 s.
        Show(Mathf.RoundToInt(Mathf.Lerp(_from, _target, t)));
        if (t >= 1f)
        {
            _easing = false;
            // Writes the exact target as the final value.
            Show(_target);
        }
    }

    private void Show(int value)
    {
        _current = value;
        Label.text = _display != null ? _display(value) : value.ToString();
    }
}
