// Stand-in for the Unity engine: Unity Analytics (events are recorded here and sent nowhere).
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        // Every custom event given, in order, with its data.
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> RecordedEvents = new List<KeyValuePair<string, IDictionary<string, object>>>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            RecordedEvents.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
            return AnalyticsResult.Ok;
        }
    }

    public enum AnalyticsResult
    {
        Ok = 0
    }
}
