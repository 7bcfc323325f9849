/// <summary>
/// Told by the SkillManager when a skill item becomes usable or stops being usable.
/// </summary>
public interface ISkillItemSubscriber
{
    void OnSkillItemUsableChange(ActiveSkillItem activeSkillItem);
}
