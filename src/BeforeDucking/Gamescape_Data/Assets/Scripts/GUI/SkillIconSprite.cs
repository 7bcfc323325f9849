/*
 * Shows one skill's thumbnail on a sprite: Start initializes and applies the serialized skillType,
 * SetSkillType looks the skill up and sets its thumbnail through the atlas manager, and OnDestroy
 * releases that sprite's atlas.
 */
using com.calnero.managers;
using UnityEngine;

public class SkillIconSprite : BaseUI
{
    public SkillType skillType;
    public UISprite targetSprite;

    protected void Start()
    {
        this.Init();
        this.SetSkillType(this.skillType);
    }

    public void SetSkillType(SkillType type)
    {
        this.skillType = type;
        ActiveSkill skillDetails = ManagerBase<SkillManager>.Instance.GetSkillDetails(this.skillType);
        // Falls back to a sprite on the same object when none was assigned.
        if (this.targetSprite == null)
            this.targetSprite = this.GetComponent<UISprite>();
        ManagerBase<AtlasManager>.Instance.SetSprite(this.targetSprite, skillDetails.SkillInfo.Thumbnail);
    }

    protected override void OnDestroy()
    {
        ManagerBase<AtlasManager>.Instance.ReleaseAtlas(this.targetSprite);
        base.OnDestroy();
    }
}
