using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The Skills collection: every skill with its levels.
/// </summary>
[XmlRoot("SkillCollection")]
public class SkillCollection
{
    [XmlArray("Skills"), XmlArrayItem("Skill")]
    public List<Skill> SkillList = new List<Skill>();

    public Skill GetSkill(int skillId)
    {
        return SkillList.Find(s => s.Id == skillId);
    }

    public Skill GetSkill(string skillName)
    {
        return SkillList.Find(s => s.Name == skillName);
    }

    public Skill GetSkill(SkillType type)
    {
        return SkillList.Find(s => s.Type == type);
    }

    /// <summary>
    /// The localization key of the title a player has at the given level of the skill, e.g. "skill.cooking.title.2".
    /// </summary>
    public string GetTitle(Skill skill, int level)
    {
        return "skill." + skill.Name.ToLowerInvariant() + ".title." + level;
    }
}
