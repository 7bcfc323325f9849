/*
 * Two paths feed one writer: log, logWarning and logError wrap a free message into a Message
 * record, while logAction, logDiff and logState build a reason record whose extra is a private
 * copy topped up by the extra handler and whose name comes from the reason tables. Write then
 * prints a one-line summary to the engine's console at the record's level and hands the same
 * record to each added logger. The reason tables and the extra handler are static and shared, so
 * they must be set before logging for names and extras to appear.
 */
using System.Collections.Generic;
using System.Text;
using FluxCore;
using UnityEngine;

/// <summary>
/// The game's log: every line goes to the engine's console and to each logger added. Actions, changes of a value
/// (diffs) and states are logged by reason code; the codes are named by the tables set at start.
/// </summary>
public class LogManager : SingletonComponent<LogManager>
{
    /// <summary>
    /// Looked up before the game's own table; replaced wholesale by SetFluxLogReasonCodes, never
    /// null.
    /// </summary>
    private static Dictionary<int, string> fluxReasonCodes = new Dictionary<int, string>();
    /// <summary>
    /// When null, reason records carry only the caller's extra.
    /// </summary>
    private static LogExtraHandler extraHandler;

    /// <summary>
    /// Kept in the order added; addLogger skips null and duplicates, so no logger gets a record
    /// twice.
    /// </summary>
    private readonly List<ILogReceiver> loggers = new List<ILogReceiver>();

    public static void SetFluxLogReasonCodes(Dictionary<int, string> reasonCodes)
    {
        fluxReasonCodes = reasonCodes ?? new Dictionary<int, string>();
    }

    public static void setExtraHandler(LogExtraHandler handler)
    {
        extraHandler = handler;
    }

    public static string GetReasonName(int reasonId)
    {
        string name;
        // The framework's name wins when both tables hold a code; with neither, the result is null
        // and callers fall back to the numeric id.
        if (fluxReasonCodes.TryGetValue(reasonId, out name))
        {
            return name;
        }
        return LogManagerExtensions.GetGosReasonName(reasonId);
    }

    public void addLogger(ILogReceiver logger)
    {
        if (logger != null && !loggers.Contains(logger))
        {
            loggers.Add(logger);
        }
    }

    private void Write(LogRecord record)
    {
        // Builds e.g. "[Shop.Buy] done (Normal) scene=Main" from className Shop, methodName Buy,
        // message "done" and one extra pair.
        StringBuilder line = new StringBuilder();
        if (record.className != null)
        {
            line.Append('[').Append(record.className);
            if (record.methodName != null)
            {
                line.Append('.').Append(record.methodName);
            }
            line.Append("] ");
        }
        line.Append(record.message).Append(" (").Append(record.priority).Append(')');
        if (record.extra != null && record.extra.Count > 0)
        {
            foreach (KeyValuePair<string, object> pair in record.extra)
            {
                line.Append(' ').Append(pair.Key).Append('=').Append(pair.Value);
            }
        }

        // Only Error and Warning get their own console levels; any other LogType goes through
        // Debug.Log.
        switch (record.type)
        {
            case LogType.Error:
                Debug.LogError(line.ToString());
                break;
            case LogType.Warning:
                Debug.LogWarning(line.ToString());
                break;
            default:
                Debug.Log(line.ToString());
                break;
        }

        // Every logger receives the same record object, so a change one makes is seen by those
        // after it.
        for (int i = 0; i < loggers.Count; i++)
        {
            loggers[i].receive(record);
        }
    }

    private void WriteMessage(LogType type, object message, LogPriority priority, string className, string methodName, Dictionary<string, object> extra)
    {
        // A null message is logged as the text "null" rather than throwing.
        Write(new LogRecord
        {
            kind = LogRecord.Kind.Message,
            type = type,
            message = message == null ? "null" : message.ToString(),
            priority = priority,
            className = className,
            methodName = methodName,
            extra = extra
        });
    }

    /// <summary>
    /// The type argument is stored as className, which is what GoogleAnalyticsWrapper tests for
    /// "Payment".
    /// </summary>
    public void log(object message, LogPriority priority = LogPriority.Normal, string type = null, string methodName = null, Dictionary<string, object> extra = null)
    {
        WriteMessage(LogType.Log, message, priority, type, methodName, extra);
    }

    public void logWarning(object message, LogPriority priority = LogPriority.Normal, string type = null, string methodName = null, Dictionary<string, object> extra = null)
    {
        WriteMessage(LogType.Warning, message, priority, type, methodName, extra);
    }

    public void logError(object message, LogPriority logPriority = LogPriority.Normal, string type = null, string methodName = null, Dictionary<string, object> extra = null)
    {
        WriteMessage(LogType.Error, message, logPriority, type, methodName, extra);
    }

    private LogRecord ReasonRecord(LogRecord.Kind kind, int reasonId, int reasonItemId, Dictionary<string, object> extra, long value, string label, LogPriority priority)
    {
        // A fresh dictionary, so neither the handler's extras nor reasonItemType ever land in the
        // caller's own dictionary.
        Dictionary<string, object> allExtra = extra == null ? new Dictionary<string, object>() : new Dictionary<string, object>(extra);
        if (extraHandler != null)
        {
            extraHandler.AddExtras(kind, allExtra);
        }
        string reasonName = GetReasonName(reasonId);
        return new LogRecord
        {
            kind = kind,
            reasonId = reasonId,
            reasonName = reasonName,
            reasonItemId = reasonItemId,
            value = value,
            label = label,
            priority = priority,
            extra = allExtra,
            message = kind + " " + (reasonName ?? reasonId.ToString()) + (reasonItemId != 0 ? " item " + reasonItemId : "")
        };
    }

    public void logAction(int reasonId, int reasonItemId = 0, Dictionary<string, object> subAttribute = null, string reasonItemType = null, long value = 0, string label = "", LogPriority priority = LogPriority.Normal)
    {
        LogRecord record = ReasonRecord(LogRecord.Kind.Action, reasonId, reasonItemId, subAttribute, value, label, priority);
        if (!string.IsNullOrEmpty(reasonItemType))
        {
            record.extra["reasonItemType"] = reasonItemType;
        }
        Write(record);
    }

    public void logDiff(int reasonId, int diffType, int diffAmount, int currentValue, int level, int reasonItemId = 0, Dictionary<string, object> extra = null, long value = 0, string label = "", LogPriority priority = LogPriority.Normal)
    {
        LogRecord record = ReasonRecord(LogRecord.Kind.Diff, reasonId, reasonItemId, extra, value, label, priority);
        record.diffType = diffType;
        record.diffAmount = diffAmount;
        record.currentValue = currentValue;
        record.level = level;
        // E.g. diffType 3, amount -20, current 80, level 4 appends " diff 3: -20 = 80 at level 4";
        // a non-negative amount gets "+".
        record.message += " diff " + diffType + ": " + (diffAmount >= 0 ? "+" : "") + diffAmount + " = " + currentValue + " at level " + level;
        Write(record);
    }

    public void logState(int reasonId, Dictionary<string, object> extra = null, LogPriority priority = LogPriority.Normal)
    {
        // States carry no item, value or label, so LogConverter labels them "0".
        Write(ReasonRecord(LogRecord.Kind.State, reasonId, 0, extra, 0, string.Empty, priority));
    }
}
