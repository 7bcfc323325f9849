namespace com.calnero.achievements
{
    /// <summary>
    /// An achievement still has tasks to do, or all of them are done.
    /// </summary>
    public enum AchievementState
    {
        IN_PROGRESS,
        COMPLETE
    }
}
