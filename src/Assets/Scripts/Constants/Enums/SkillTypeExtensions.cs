/// <summary>
/// The diff types LogManager.logDiff logs a skill's changes under: one for its points and one for its level, in
/// pairs after the mini-games' and the skill items' diff types (18 to 22).
/// </summary>
public static class SkillTypeExtensions
{
    public static int GetPointDiffType(this SkillType type)
    {
        switch (type)
        {
            case SkillType.COOKING:
                return 23;
            case SkillType.MUSIC:
                return 25;
            case SkillType.SPORTS:
                return 27;
            case SkillType.LOGIC:
                return 29;
            case SkillType.Farming:
                return 31;
        }
        return 0;
    }

    public static int GetLevelDiffType(this SkillType type)
    {
        switch (type)
        {
            case SkillType.COOKING:
                return 24;
            case SkillType.MUSIC:
                return 26;
            case SkillType.SPORTS:
                return 28;
            case SkillType.LOGIC:
                return 30;
            case SkillType.Farming:
                return 32;
        }
        return 0;
    }
}
