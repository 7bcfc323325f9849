/*
 * Adds reward.Value points to the skill whose id is reward.SubType, through SkillManager. The name
 * and thumbnail come from that skill's details.
 */
using com.calnero.managers.rewardManager;
using com.calnero.xml;

public class RewardSkill : RewardBase
{
	public override bool CanGiveType()
	{
		return SkillManager.IsManagerActiveAndReady();
	}

	public override string GetRewardName(RewardData reward)
	{
		ActiveSkill skill = SkillManager.Instance.GetSkillDetails(reward.SubType);
		return (skill == null) ? string.Empty : skill.SkillInfo.Name;
	}

	public override SpritePath GetSpritePath(RewardData reward)
	{
		var spritePath = new SpritePath() {
			AtlasName = "DropThumbnails"
		};
		// The skill must exist, since its details are dereferenced directly here. The sprite name
		// is the icon name with "skill_icon_" removed and "reward_skill_" prepended, so
		// "skill_icon_x" becomes "reward_skill_x".
		var thumbnailName = SkillManager.Instance.GetSkillDetails(reward.SubType).SkillInfo.Thumbnail.SpriteName;
		spritePath.SpriteName = "reward_skill_" + thumbnailName.Replace("skill_icon_", string.Empty);

		return spritePath;
	}

	public override bool IsValidReward(RewardData reward)
	{
		return SkillManager.Instance.IsSkillExist(reward.SubType);
	}

	public override void OnGiveReward(RewardData reward, int reasonId, int reasonItemId = 0)
	{
		SkillManager.Instance.IncreaseSkill(reward.SubType, reward.Value, reasonId, reasonItemId);
	}
}
