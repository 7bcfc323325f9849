/// <summary>
/// Told by the SkillManager when a skill gains experience or a level.
/// </summary>
public interface ISkillSubscriber : ISubscriber
{
    void SkillRefreshed(ActiveSkill refreshedSkill);
}
