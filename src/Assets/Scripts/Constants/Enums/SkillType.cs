/// <summary>
/// The character's skills. A skill's id in the skill collection is the value of its type, so that a requirement
/// (whose SubType is a skill id) can be matched with a SkillType. The screens name some skills under several names.
/// </summary>
public enum SkillType
{
    NONE = 0,
    COOKING = 1,
    MUSIC = 2,
    SPORTS = 3,
    LOGIC = 4,
    Farming = 5,

    COOK = COOKING,
    SPORT = SPORTS,
    MemorySpeed = LOGIC,
    Farm = Farming,
    FLOWER = Farming,
    HC = Farming,
    DevelopmentSpeed = Farming
}
