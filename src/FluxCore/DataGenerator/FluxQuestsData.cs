using System.Collections.Generic;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// The player data document "Quests": the player's quests, by quest id.
    /// </summary>
    public class FluxQuestsData
    {
        public Dictionary<string, FluxQuestItemData> Quests = new Dictionary<string, FluxQuestItemData>();
    }
}
