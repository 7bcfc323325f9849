namespace com.calnero.quests
{
    /// <summary>
    /// Told by the QuestManager each time a quest is offered, advances or changes state.
    /// </summary>
    public interface IQuestSubscriber : ISubscriber
    {
        void QuestRefreshed(ActiveQuest quest);
    }
}
