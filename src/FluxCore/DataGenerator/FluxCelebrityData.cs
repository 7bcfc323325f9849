using System.Collections.Generic;

namespace FluxCore
{
    /// <summary>
    /// The player data document "Celebrity": the celebrities the player has unlocked (celebrity id to "True").
    /// </summary>
    public class FluxCelebrityData
    {
        public Dictionary<string, string> UnlockedCelebrityList = new Dictionary<string, string>();
    }
}
