namespace com.calnero.core.objective
{
    /// <summary>
    /// Where a task stands: counting the player's actions, done, or done and its reward taken (achievement tasks).
    /// Saved as its number in the player's Quests document.
    /// </summary>
    public enum TaskState
    {
        READY = 0,
        COMPLETED = 1,
        ACCEPTED = 2
    }
}
