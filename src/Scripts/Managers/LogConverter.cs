using System.Collections.Generic;
using FluxCore;

/// <summary>
/// Turns a line of the game's log into an analytics event: category, action, label and value. Actions are categorised
/// by the screen their reason code belongs to, diffs by the kind of value that changed.
/// </summary>
public class LogConverter
{
    public class AnalyticsEvent
    {
        public string category;
        public string action;
        public string label;
        public long value;
    }

    public AnalyticsEvent Convert(LogRecord record)
    {
        switch (record.kind)
        {
            case LogRecord.Kind.Action:
            case LogRecord.Kind.State:
                return new AnalyticsEvent
                {
                    category = record.kind + "_" + (record.reasonId / 100000),
                    action = record.reasonName ?? record.reasonId.ToString(),
                    label = string.IsNullOrEmpty(record.label) ? record.reasonItemId.ToString() : record.label,
                    value = record.value
                };
            case LogRecord.Kind.Diff:
                return new AnalyticsEvent
                {
                    category = "Diff_" + record.diffType,
                    action = record.reasonName ?? record.reasonId.ToString(),
                    label = record.reasonItemId.ToString(),
                    value = record.diffAmount
                };
            default:
                if (record.type == UnityEngine.LogType.Error)
                {
                    return new AnalyticsEvent
                    {
                        category = "Error",
                        action = record.className ?? "Game",
                        label = record.message,
                        value = (long)record.priority
                    };
                }
                return null;
        }
    }
}
