using System.Collections.Generic;
using FluxCore;
using UnityEngine;

/// <summary>
/// The game's log: every line goes to the engine's console and to each logger added.
/// </summary>
public class LogManager : SingletonComponent<LogManager>
{
    private void Write(LogType type, object message, LogPriority priority, string className, string methodName)
    {
        string source = className == null ? "" : "[" + className + (methodName == null ? "" : "." + methodName) + "] ";
        string line = source + message + " (" + priority + ")";
        switch (type)
        {
            case LogType.Error:
                Debug.LogError(line);
                break;
            case LogType.Warning:
                Debug.LogWarning(line);
                break;
            default:
                Debug.Log(line);
                break;
        }
    }

    public void log(object message, LogPriority priority = LogPriority.Normal, string className = null, string methodName = null, Dictionary<string, object> extra = null)
    {
        Write(LogType.Log, message, priority, className, methodName);
    }

    public void logWarning(object message, LogPriority priority = LogPriority.Normal, string className = null, string methodName = null, Dictionary<string, object> extra = null)
    {
        Write(LogType.Warning, message, priority, className, methodName);
    }

    public void logError(object message, LogPriority priority = LogPriority.Normal, string className = null, string methodName = null, Dictionary<string, object> extra = null)
    {
        Write(LogType.Error, message, priority, className, methodName);
    }
}
