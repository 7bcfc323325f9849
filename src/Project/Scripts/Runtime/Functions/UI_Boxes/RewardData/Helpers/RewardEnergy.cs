/*
 * Treats reward.Value as a percentage of the maximum energy score, and adds or removes that scaled
 * amount through ScoreManager.
 */
using com.calnero.managers.rewardManager;
using com.calnero.xml;

public class RewardEnergy : RewardBase
{
	public override bool CanGiveType()
	{
		return ScoreManager.IsManagerActiveAndReady();
	}

	public override int GetRealValue(RewardData reward)
	{
		// The value is multiplied before dividing by 100f, and the cast truncates: max 50 and
		// Value 15 give 750 / 100 = 7.5, stored as 7.
		return (int)((ScoreManager.Instance.GetScoreDetails<Energy>(ScoreType.Energy).MaxValue * reward.Value) / 100f);
	}

	public override string GetRewardName(RewardData reward)
	{
		return "ui.reward." + ((RewardType)reward.Type).ToString().ToLowerInvariant();
	}

	public override SpritePath GetSpritePath(RewardData reward)
	{
		return new SpritePath() {
			AtlasName = "DropThumbnails",
			SpriteName = "reward_energy"
		};
	}

	public override void OnGiveReward(RewardData reward, int reasonId, int reasonItemId = 0)
	{
		// The extension routes through RewardManager back to GetRealValue above, so the scaled
		// amount is what gets added.
		ScoreManager.Instance.AddScore(ScoreType.Energy, reward.GetRealValue(), reasonId, reasonItemId);
	}

	public override void OnRollbackReward(RewardData reward, int reasonId, int reasonItemId = 0)
	{
		ScoreManager.Instance.DecreaseScore(ScoreType.Energy, reward.GetRealValue(), reasonId, reasonItemId);
	}
}
