/// <summary>
/// The reason codes of the interactions with a decoration: a need item (the 21042xx codes of the need interaction
/// panel), a skill item (the 23041xx codes of the skill interaction panel) and a friend's item used on a visit.
/// </summary>
public enum LogAction
{
    InteractionStart = 2104200,
    InteractionComplete = 2104210,
    FriendVisitInteraction = 1205030,
    SkillInteractionStart = 2304110,
    SkillInteractionComplete = 2304120,
    SkillInteractionFinish = 2304140
}
