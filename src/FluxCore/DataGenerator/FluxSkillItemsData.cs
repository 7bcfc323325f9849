using System.Collections.Generic;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// The player data document "SkillItems": the skill items the player has placed, by generated id.
    /// </summary>
    public class FluxSkillItemsData
    {
        public Dictionary<string, FluxSkillItemData> SkillItemDict = new Dictionary<string, FluxSkillItemData>();
    }
}
