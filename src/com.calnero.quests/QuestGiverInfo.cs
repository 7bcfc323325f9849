namespace com.calnero.quests
{
    /// <summary>
    /// The quest giver shown with a quest (an entry of QuestGivers) and the animation it plays.
    /// </summary>
    public class QuestGiverInfo
    {
        /// <summary>
        /// Id refers to an entry of QuestGivers; AnimName refers to an animation of that giver.
        /// </summary>
        public int Id;
        public string AnimName;
    }
}
