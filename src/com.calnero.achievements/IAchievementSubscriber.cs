namespace com.calnero.achievements
{
    /// <summary>
    /// Told by the AchievementManager each time an achievement advances or a reward of it is taken.
    /// </summary>
    public interface IAchievementSubscriber : ISubscriber
    {
        void OnAchievementRefresh(ActiveAchievement achievement);
    }
}
