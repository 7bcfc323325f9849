using UnityEngine;

/// <summary>
/// The ribbon that skill points fly to: one per skill, showing the skill's thumbnail.
/// </summary>
public class SkillRibbonUI : RibbonUIBase
{
    public Skill skill;

    private void Start()
    {
        if (skill != null && icon != null)
        {
            ManagerBase<AtlasManager>.Instance.SetSprite(icon, skill.Thumbnail);
        }
    }
}
