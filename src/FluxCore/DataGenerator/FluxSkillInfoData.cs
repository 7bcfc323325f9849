namespace FluxCore.DataGenerator
{
    /// <summary>
    /// The level and experience of a skill.
    /// </summary>
    public class FluxSkillInfoData
    {
        public int SkillLevel = 1;
        public int SkillExperience;
    }
}
