using System.Collections.Generic;
using UnityEngine;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// The player data document "AppInfo": the version the player started with and the tutorials done.
    /// </summary>
    public class FluxAppInfoData
    {
        public string FirstVersion = Application.version;
        public List<int> CompletedTutorials = new List<int>();
    }
}
