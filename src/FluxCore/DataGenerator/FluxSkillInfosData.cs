using System.Collections.Generic;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// The player data document "SkillInfos": the level and experience of each skill, by skill type.
    /// </summary>
    public class FluxSkillInfosData
    {
        /// <summary>
        /// Starts empty, so a document without skills still has a dictionary.
        /// </summary>
        public Dictionary<string, FluxSkillInfoData> SkillInfoDict = new Dictionary<string, FluxSkillInfoData>();
    }
}
