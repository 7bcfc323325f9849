/*
 * Treats reward.Value as a percentage of the current maximum need capacity, and raises or lowers
 * the need whose id is reward.SubType by that amount.
 */
using com.calnero.managers.rewardManager;

public class RewardNeed : RewardBase
{
	public override bool CanGiveType()
	{
		return NeedManager.IsManagerActiveAndReady();
	}

	public override int GetRealValue(RewardData reward)
	{
		// For example, capacity 80 and Value 25 give 2000 / 100 = 20; fractions are truncated.
		return (int)((NeedManager.Instance.GetNeedCollection().GetCurrentMaxNeedCapacity() * reward.Value) / 100f);
	}

	public override void OnGiveReward(RewardData reward, int reasonId, int reasonItemId = 0)
	{
		NeedManager.Instance.IncreaseNeed(reward.SubType, reward.GetRealValue(), reasonId, reasonItemId);
	}

	public override void OnRollbackReward(RewardData reward, int reasonId, int reasonItemId = 0)
	{
		NeedManager.Instance.DecreaseNeed(reward.SubType, reward.GetRealValue(), reasonId, reasonItemId);
	}
}
