using System.Collections.Generic;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// The player data document "Items": the count of each collectible item the player has, by item id.
    /// </summary>
    public class FluxItemsData
    {
        public Dictionary<string, int> CollectibleItems = new Dictionary<string, int>();
    }
}
