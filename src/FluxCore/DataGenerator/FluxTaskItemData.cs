namespace FluxCore.DataGenerator
{
    /// <summary>
    /// A task of a quest and its state.
    /// </summary>
    public class FluxTaskItemData
    {
        public int TaskState;
        // 1 when the task was completed, as versions before 0.8.0 kept it.
        public int IsCompletedObsolete;
    }
}
