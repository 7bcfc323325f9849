using System.Collections.Generic;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// A quest of the player: its type, state and tasks.
    /// </summary>
    public class FluxQuestItemData
    {
        public int Id;
        public int QuestType;
        // The quest type as versions before 0.8.0 kept it.
        public int TypeObsolete;
        public int QuestState;
        public List<FluxTaskItemData> Tasks = new List<FluxTaskItemData>();
    }
}
