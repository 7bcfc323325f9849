namespace FluxCore
{
    /// <summary>
    /// Where a quest stands, as the player's Quests document keeps it. The screens name some states otherwise
    /// (NEW, IN_PROCESS…): those names are the same states.
    /// </summary>
    public enum QuestStateType
    {
        // Not offered: its requirements do not hold.
        Disabled = 0,
        // Its requirements hold; it is offered at the next check.
        Ready = 1,
        // Offered, not yet opened by the player; its tasks count.
        New = 2,
        NEW = New,
        // Opened by the player; its tasks count.
        Active = 3,
        IN_PROCESS = Active,
        // A task was completed since the player last opened it.
        Progress = 4,
        IN_PROGRESS_AFTER_COMPLETE = Progress,
        // Its serial quest ran out of time before it was done.
        Expired = 5,
        // Its serial quest can no longer be bought after expiring.
        RewardExpired = 6,
        // Done and its rewards paid.
        Finished = 7,
        Claimed = Finished,
        // Every task done, rewards not yet paid.
        Accomplished = 8
    }
}
