namespace FluxCore
{
    /// <summary>
    /// A skill item the player has placed: its mastery, milestone and cooldown.
    /// </summary>
    public class FluxSkillItemData
    {
        public int Id;
        public int DecorationId;
        public int GeneratedId;
        public int Mastery = 1;
        public int Milestone;
        public int MilestoneUseCounter;
        public int IsUsable = 1;
        public int DurationLeft = -1;
    }
}
