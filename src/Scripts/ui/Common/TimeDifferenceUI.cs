using System;
using com.calnero.localization;
using UnityEngine;

/// <summary>
/// Shows on its label the time left until an end (a countdown that ticks down in the frame loop and calls back
/// once at zero), or the time gone by since a start (a count-up). The label is refreshed every tick interval,
/// and the tick callback runs at each refresh.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class TimeDifferenceUI : MonoBehaviour
{
    private const string TimeToken = "[[Time]]";
    private const string AmountToken = "[[Amount]]";

    private UILabel _label;
    private Action _onComplete;
    private Action _onTick;
    private string _displayFormat;
    private DateTime _reference;
    private bool _countUp;
    private bool _running;
    private float _tickInterval = 1f;
    private float _sinceTick;

    public double SecondsLeft
    {
        get
        {
            double seconds = _countUp ? (Now - _reference).TotalSeconds : (_reference - Now).TotalSeconds;
            return Math.Max(0d, seconds);
        }
    }

    private static DateTime Now
    {
        get { return FluxCore.Adaptors.Timestamp.GetServerUtcDateTime(); }
    }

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

    public void SetCompleteCallback(Action onComplete)
    {
        _onComplete = onComplete;
    }

    public void SetTickCallback(Action onTick)
    {
        _onTick = onTick;
    }

    /// <summary>
    /// The localization key of the text around the time: [[Time]] (or [[Amount]]) in it is replaced by the time.
    /// Without one the label shows the time alone.
    /// </summary>
    public void SetDisplayFormat(string displayFormat)
    {
        _displayFormat = displayFormat;
        if (_running)
        {
            Refresh();
        }
    }

    public void SetCountdown(double seconds, float tickInterval = 1f)
    {
        _countUp = false;
        _reference = Now.AddSeconds(Math.Max(0d, seconds));
        Begin(tickInterval);
    }

    public void SetCountUp(DateTime since, float tickInterval = 1f)
    {
        _countUp = true;
        _reference = since.Kind == DateTimeKind.Local ? since.ToUniversalTime() : since;
        Begin(tickInterval);
    }

    private void Begin(float tickInterval)
    {
        _tickInterval = Mathf.Max(0.01f, tickInterval);
        _sinceTick = 0f;
        _running = true;
        Tick();
    }

    private void Update()
    {
        if (!_running)
        {
            return;
        }

        _sinceTick += Time.deltaTime;
        if (_sinceTick >= _tickInterval || (!_countUp && SecondsLeft <= 0d))
        {
            _sinceTick = 0f;
            Tick();
        }
    }

    private void Tick()
    {
        Refresh();
        if (_onTick != null)
        {
            _onTick();
        }

        if (!_countUp && SecondsLeft <= 0d)
        {
            _running = false;
            if (_onComplete != null)
            {
                _onComplete();
            }
        }
    }

    private void Refresh()
    {
        string time = Format(TimeSpan.FromSeconds(Math.Ceiling(SecondsLeft)));
        if (string.IsNullOrEmpty(_displayFormat))
        {
            Label.text = time;
            return;
        }
        string format = LocalizationManager.IsManagerActive() ? LocalizationManager.Instance.GetLocalizedString(_displayFormat) : _displayFormat;
        Label.text = format.Contains(TimeToken) || format.Contains(AmountToken)
            ? format.Replace(TimeToken, time).Replace(AmountToken, time)
            : time;
    }

    public static string Format(TimeSpan span)
    {
        if (span.TotalDays >= 1d)
        {
            return string.Format("{0}d {1:00}:{2:00}:{3:00}", (int)span.TotalDays, span.Hours, span.Minutes, span.Seconds);
        }
        if (span.TotalHours >= 1d)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
        }
        return string.Format("{0:00}:{1:00}", span.Minutes, span.Seconds);
    }
}
