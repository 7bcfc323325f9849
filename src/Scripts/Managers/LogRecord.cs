using System.Collections.Generic;
using FluxCore;
using UnityEngine;

/// <summary>
/// One line of the game's log as the LogManager hands it to each added logger: a message, or an action, a change of a
/// value (diff) or a state, named by its reason code.
/// </summary>
public class LogRecord
{
    public enum Kind
    {
        Message,
        Action,
        Diff,
        State
    }

    public Kind kind;
    public LogType type = LogType.Log;
    public string message;
    public LogPriority priority;
    public string className;
    public string methodName;
    public int reasonId;
    public string reasonName;
    public int reasonItemId;
    public int diffType;
    public int diffAmount;
    public int currentValue;
    public int level;
    public long value;
    public string label;
    public Dictionary<string, object> extra;
}
