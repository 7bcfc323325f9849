using System.Collections.Generic;
using FluxCore;
using UnityEngine;

/// <summary>
/// Measures how long something takes in the game's time: StartTimer marks the start of a named span, EndTimer logs
/// its length (as a state line with the seconds in its extra) and forgets it.
/// </summary>
public static class TimerHelper
{
    private static readonly Dictionary<string, float> startTimes = new Dictionary<string, float>();

    public static void StartTimer(string timerName)
    {
        startTimes[timerName] = Time.realtimeSinceStartup;
    }

    public static float EndTimer(string timerName)
    {
        float startTime;
        if (!startTimes.TryGetValue(timerName, out startTime))
        {
            SingletonComponent<LogManager>.Instance.logWarning("Timer " + timerName + " was not started", LogPriority.Low, "TimerHelper", "EndTimer");
            return -1f;
        }
        startTimes.Remove(timerName);

        float seconds = Time.realtimeSinceStartup - startTime;
        if (seconds < 0f)
        {
            seconds = 0f;
        }
        SingletonComponent<LogManager>.Instance.log(timerName + " took " + seconds.ToString("0.###") + " seconds", LogPriority.Low, "TimerHelper", "EndTimer",
            new Dictionary<string, object> { { "timer", timerName }, { "seconds", seconds } });
        return seconds;
    }
}
