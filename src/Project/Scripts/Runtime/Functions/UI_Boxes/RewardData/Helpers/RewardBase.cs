/*
 * Defines the handler that RewardManager picks for each reward type. Subclasses must report
 * whether their manager is ready and how to grant a reward. By default the real value is the
 * stored Value, the name is "Unknown", validation passes, and rollback does nothing.
 */
using com.calnero.managers.rewardManager;
using com.calnero.xml;

public abstract class RewardBase
{
	public abstract bool CanGiveType();

	public abstract void OnGiveReward(RewardData reward, int reasonId, int reasonItemId = 0);

	public virtual int GetRealValue(RewardData reward)
	{
		return reward.Value;
	}

	public virtual string GetRewardName(RewardData reward)
	{
		return "Unknown";
	}

	public virtual SpritePath GetSpritePath(RewardData reward)
	{
		return new SpritePath() {
			AtlasName = "MainUI",
			SpriteName = "NoThumbnailIcon"
		};
	}

	public virtual bool IsValidReward(RewardData reward)
	{
		return true;
	}

	public virtual void OnRollbackReward(RewardData reward, int reasonId, int reasonItemId = 0)
	{ }
}
