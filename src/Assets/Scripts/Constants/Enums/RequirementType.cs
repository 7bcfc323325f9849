/// <summary>
/// What a requirement asks of the player. RequirementController finds the RequirementBase that checks each type:
/// the class named "Requirement" followed by the type's name (RequirementLevel for Level, …); the types that share
/// a check with another name it (see RequirementController).
/// </summary>
public enum RequirementType
{
    None,
    Level,
    Skill,
    CharacterSkillLevel,
    Quest,
    Mission,
    SerialQuest,
    SideQuest,
    Decoration,
    TiledItem,
    Collectible,
    HomeValue,
    StylePoint,
    RelationLevel,
    NPC,
    PriceCost,
    Ticket
}
