namespace FluxCore
{
    /// <summary>
    /// A task's state as the player's Quests document keeps it (the number of com.calnero.core.objective.TaskState).
    /// </summary>
    public enum TaskStateType
    {
        Ready = 0,
        Completed = 1,
        Accepted = 2
    }
}
