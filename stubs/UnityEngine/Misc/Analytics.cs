// Stand-in for the Unity engine: Unity Analytics (events are accepted and sent nowhere).
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            return AnalyticsResult.Ok;
        }
    }

    public enum AnalyticsResult
    {
        Ok = 0
    }
}
