using System.Collections.Generic;
using FluxCore;

namespace com.calnero.tracer
{
    /// <summary>
    /// Passes each traced action of the player, with its parameters given as key, value, key, value…, to every member
    /// that subscribed for trace events.
    /// </summary>
    public class TraceService : SingletonComponent<TraceService>
    {
        private readonly List<ITracerMember> members = new List<ITracerMember>();

        public void SubscribeForTraceEvents(ITracerMember member)
        {
            if (member != null && !members.Contains(member))
            {
                members.Add(member);
            }
        }

        public void Trace(TraceableActionTypes actionType, params string[] keyValues)
        {
            Dictionary<string, string> paramDict = ToDictionary(keyValues);
            SingletonComponent<LogManager>.Instance.log("Traced " + actionType, LogPriority.Low, "TraceService", "Trace");
            foreach (ITracerMember member in members.ToArray())
            {
                member.UseTracedAction(actionType, paramDict);
            }
        }

        /// <summary>
        /// The pairs key, value, key, value… as a dictionary; a key without its value is left out.
        /// </summary>
        public static Dictionary<string, string> ToDictionary(string[] keyValues)
        {
            Dictionary<string, string> paramDict = new Dictionary<string, string>();
            if (keyValues == null)
            {
                return paramDict;
            }
            for (int i = 0; i + 1 < keyValues.Length; i += 2)
            {
                paramDict[keyValues[i]] = keyValues[i + 1];
            }
            if (keyValues.Length % 2 != 0)
            {
                SingletonComponent<LogManager>.Instance.logWarning("Key without a value: " + keyValues[keyValues.Length - 1], LogPriority.Low, "TraceService", "ToDictionary");
            }
            return paramDict;
        }
    }
}
