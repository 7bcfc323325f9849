/*
 * Grants reward.Value experience through LevelManager, with a fixed thumbnail and the name key
 * "ui.reward.experience". There is no rollback override, so rolling back an experience reward does
 * nothing.
 */
using com.calnero.managers.rewardManager;
using com.calnero.xml;

public class RewardExperience : RewardBase
{
	public override bool CanGiveType()
	{
		return LevelManager.IsManagerActiveAndReady();
	}

	public override string GetRewardName(RewardData reward)
	{
		return "ui.reward." + ((RewardType)reward.Type).ToString().ToLowerInvariant();
	}

	public override SpritePath GetSpritePath(RewardData reward)
	{
		return new SpritePath() {
			AtlasName = "DropThumbnails",
			SpriteName = "reward_experience"
		};
	}


	public override void OnGiveReward(RewardData reward, int reasonId, int reasonItemId = 0)
	{
		LevelManager.Instance.AddExperience(reward.Value, reasonId, reasonItemId);
	}
}
