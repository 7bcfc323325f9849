using System.Collections.Generic;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// A task of a quest: its id, state and counters.
    /// </summary>
    public class FluxTaskItemData
    {
        public int Id;
        public int TaskState;
        // 1 when the task was completed, as versions before 0.8.0 kept it.
        public int IsCompletedObsolete;
        public Dictionary<string, int> Counters = new Dictionary<string, int>();
    }
}
