// Stand-in for the Google Analytics plug-in: analytics can't be reached from here, so this tracker records every hit it
// is given (screen views, events, timings) in memory and sends nothing.
using System.Collections.Generic;

namespace GoogleAnalytics
{
    public class AnalyticsHit
    {
        public string hitType;
        public string category;
        public string action;
        public string label;
        public long value;
    }

    public class GoogleAnalyticsTracker
    {
        public readonly string trackingCode;
        public readonly List<AnalyticsHit> hits = new List<AnalyticsHit>();

        public GoogleAnalyticsTracker(string trackingCode)
        {
            this.trackingCode = trackingCode;
        }

        public void LogEvent(string category, string action, string label, long value)
        {
            hits.Add(new AnalyticsHit { hitType = "event", category = category, action = action, label = label, value = value });
        }

        public void LogTiming(string category, long milliseconds, string name, string label)
        {
            hits.Add(new AnalyticsHit { hitType = "timing", category = category, action = name, label = label, value = milliseconds });
        }

        public void LogException(string description, bool isFatal)
        {
            hits.Add(new AnalyticsHit { hitType = "exception", category = isFatal ? "fatal" : "nonfatal", action = description });
        }
    }
}
