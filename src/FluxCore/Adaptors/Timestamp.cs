using System;
using System.Globalization;
using UnityEngine;

namespace FluxCore.Adaptors
{
    /// <summary>
    /// The game's clock. While the game runs it advances with the engine's time since start-up; when the game starts it
    /// takes up the real time, or the time it had reached when it was last saved if that is later (a session whose
    /// frames ran faster than the wall clock does not lose its time on the next start).
    /// </summary>
    public static class Timestamp
    {
        private const string SavedClockKey = "Timestamp.LastClock";

        private static bool isAnchored;
        private static DateTime anchorUtc;
        private static float anchorRealtime;
        private static DateTime lastUtc;
        private static float lastRealtime;

        public static DateTime GetServerDateTime()
        {
            return GetServerUtcDateTime().ToLocalTime();
        }

        public static DateTime GetServerUtcDateTime()
        {
            float realtime = Time.realtimeSinceStartup;
            if (!isAnchored || realtime < lastRealtime)
            {
                Anchor();
            }
            lastRealtime = realtime;
            DateTime now = anchorUtc.AddSeconds(realtime - anchorRealtime);
            if (now < lastUtc)
            {
                now = lastUtc;
            }
            lastUtc = now;
            return now;
        }

        /// <summary>Starts the clock again from the real time or the saved clock, whichever is later.</summary>
        public static void Anchor()
        {
            DateTime utcNow = DateTime.UtcNow;
            long savedTicks;
            string saved = PlayerPrefs.GetString(SavedClockKey, string.Empty);
            if (long.TryParse(saved, NumberStyles.Integer, CultureInfo.InvariantCulture, out savedTicks) && savedTicks > utcNow.Ticks)
            {
                utcNow = new DateTime(savedTicks, DateTimeKind.Utc);
            }
            anchorUtc = utcNow;
            anchorRealtime = Time.realtimeSinceStartup;
            lastUtc = DateTime.MinValue;
            isAnchored = true;
        }

        /// <summary>Keeps the time the clock has reached, for the next start.</summary>
        public static void SaveClock()
        {
            PlayerPrefs.SetString(SavedClockKey, GetServerUtcDateTime().Ticks.ToString(CultureInfo.InvariantCulture));
        }
    }
}
