namespace com.calnero.managers.rewardManager
{
    /// <summary>
    /// The reward types as the framework's own callers name them; each has the value of the game's RewardType it
    /// is paid as (Currency as coins, Xp as experience).
    /// </summary>
    public enum RewardDataTypes
    {
        None = 0,
        Currency = 1,
        Xp = 3,
        Skill = 6
    }
}
