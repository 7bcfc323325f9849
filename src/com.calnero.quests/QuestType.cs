namespace com.calnero.quests
{
    /// <summary>
    /// What an entry of the player's Quests document is.
    /// </summary>
    public enum QuestType
    {
        Quest = 0,
        SerialQuest = 1,
        Achievement = 2
    }
}
