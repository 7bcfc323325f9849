using System;

namespace FluxCore.Adaptors
{
    /// <summary>
    /// The times the framework keeps as Unix seconds (a document's LastUpdateTime) as dates of the game's UTC clock.
    /// </summary>
    public static class TimeUtils
    {
        public static DateTime SecondsToDateTime(long unixSeconds)
        {
            return DateTimeOffset.FromUnixTimeSeconds(unixSeconds).UtcDateTime;
        }
    }
}
