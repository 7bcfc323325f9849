/*
 * Passes every reward operation to a RewardBase helper, chosen by the reward's Type byte cast to
 * RewardType. Give and rollback first run CheckRewardData, then return false for types without a
 * helper. The name, sprite and real-value lookups instead return empty, null or zero. Validation
 * treats unmapped types as valid, so a reward can pass IsValidReward yet still be refused when
 * given.
 */
using System.Collections.Generic;
using com.calnero.managers.rewardManager;
using com.calnero.xml;

/// <summary>
/// (Concrete) Manages giving and rolling back rewards.
/// </summary>
public sealed class RewardManager : BaseRewardManager<RewardManager>
{
	/// <summary>
	/// Holds one helper instance per type; any type not listed has no helper.
	/// </summary>
	private Dictionary<RewardType, RewardBase> rewardDict;

	public RewardManager()
	{
		rewardDict = new Dictionary<RewardType, RewardBase>{
			{ RewardType.Coin, new RewardCoin() },
			{ RewardType.Cash, new RewardCash() },
			{ RewardType.Energy, new RewardEnergy() },
			{ RewardType.Experience, new RewardExperience() },
			{ RewardType.BodyPart, new RewardCustomizableItem() },
			{ RewardType.Dress, new RewardCustomizableItem() },
			{ RewardType.CustomSet, new RewardCustomizableItem() },
			{ RewardType.Collectible, new RewardCollectibleItem() },
			{ RewardType.Decoration, new RewardDecoration() },
			{ RewardType.TiledItem, new RewardTiledItem() },
			{ RewardType.Need, new RewardNeed() },
			{ RewardType.Skill, new RewardSkill() }
		};
	}

	#region Private Methods
	private RewardBase GetRewardHelper(RewardType rType)
	{
		// Returns null rather than throwing for an unmapped type; every caller checks for it.
		return (rewardDict.ContainsKey(rType)) ? rewardDict[rType] : null;
	}
	#endregion

	#region BaseRewardManager Implementation
	/// <summary>
	/// Subscribers are ignored; adding or removing one has no effect.
	/// </summary>
	public override void AddDelegate(ISubscriber subscriber) { }

	public override void RemoveDelegate(ISubscriber subscriber) { }

	public override bool CanGiveType(int type)
	{
		RewardBase helper = GetRewardHelper((RewardType)type);
		return (helper == null) ? false : helper.CanGiveType();
	}

	public override bool IsValidReward(RewardData reward)
	{
		if (!CheckRewardData(reward))
			return false;

		RewardBase helper = GetRewardHelper((RewardType)reward.Type);
		if (helper == null)
			return true; // Unknown reward type.

		return helper.IsValidReward(reward);
	}

	protected override bool OnGiveReward(RewardData reward, int reasonId, int reasonItemId = 0)
	{
		if (!CheckRewardData(reward))
			return false;

		RewardBase helper = GetRewardHelper((RewardType)reward.Type);
		if (helper == null)
			return false; // Unknown reward type.

		// The helper's outcome is not checked, so true means only that a helper was found and
		// called.
		helper.OnGiveReward(reward, reasonId, reasonItemId);
		return true;
	}

	protected override bool OnRollbackReward(RewardData reward, int reasonId, int reasonItemId = 0)
	{
		if (!CheckRewardData(reward))
			return false;

		RewardBase helper = GetRewardHelper((RewardType)reward.Type);
		if (helper == null)
			return false; // Unknown reward type.

		// Helpers without a rollback override, such as those for experience, decorations and
		// skills, do nothing here yet still report true.
		helper.OnRollbackReward(reward, reasonId, reasonItemId);
		return true;
	}

	public string GetRewardName(RewardData reward)
	{
		// A failed parameter check returns an empty name; the two methods below return null and 0
		// in the same way.
		if (!Util.CheckMethodParameters("RewardManager", "GetRewardName", reward))
			return string.Empty;

		RewardBase helper = GetRewardHelper((RewardType)reward.Type);
		return (helper == null) ? string.Empty : helper.GetRewardName(reward);
	}

	public SpritePath GetSpritePath(RewardData reward)
	{
		if (!Util.CheckMethodParameters("RewardManager", "GetSpritePath", reward))
			return null;

		RewardBase helper = GetRewardHelper((RewardType)reward.Type);
		return (helper == null) ? null : helper.GetSpritePath(reward);
	}

	public int GetRealValue(RewardData reward)
	{
		if (!Util.CheckMethodParameters("RewardManager", "GetRealValue", reward))
			return 0;

		RewardBase helper = GetRewardHelper((RewardType)reward.Type);
		return (helper == null) ? 0 : helper.GetRealValue(reward);
	}
	#endregion
}
