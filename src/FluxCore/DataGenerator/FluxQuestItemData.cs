using System.Collections.Generic;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// A quest of the player (or a serial quest, or an achievement, by QuestType): its state, when its timer started
    /// (serial quests, Unix seconds) and its tasks.
    /// </summary>
    public class FluxQuestItemData
    {
        public int Id;
        public int QuestType;
        // The quest type as versions before 0.8.0 kept it.
        public int TypeObsolete;
        public int QuestState;
        public long StartTime;
        public List<FluxTaskItemData> Tasks = new List<FluxTaskItemData>();
    }
}
