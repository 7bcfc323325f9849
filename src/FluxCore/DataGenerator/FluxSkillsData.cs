namespace FluxCore.DataGenerator
{
    /// <summary>
    /// The player data document "Skills" of versions before 0.9.1: the experience of each skill.
    /// </summary>
    public class FluxSkillsData
    {
        public int Cooking;
        public int Logic;
        public int Music;
        public int Sports;
    }
}
