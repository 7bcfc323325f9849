/*
 * Handles collectible-item rewards, where reward.SubType is the item id and reward.Value the
 * quantity to add or subtract. Validity, name and thumbnail all come from CollectibleItemManager's
 * lookup of that id.
 */
using com.calnero.managers.rewardManager;
using com.calnero.xml;

/// <summary>
/// Creates a reward with collectible item
/// </summary>
public class RewardCollectibleItem : RewardBase
{
	public override bool IsValidReward(RewardData reward)
	{
		return CollectibleItemManager.Instance.DoesItemExists(reward.SubType);
	}

	public override SpritePath GetSpritePath(RewardData reward)
	{
		var spritePath = new SpritePath();
		// An unknown id leaves the empty SpritePath in place rather than returning null. The `as`
		// cast yields null if the thumbnail is not a SpritePath.
		CollectibleItem item = CollectibleItemManager.Instance.GetItem(reward.SubType);
		if (item != null) {
			spritePath = item.ItemInfo.Thumbnail as SpritePath;
		}
		return spritePath;
	}

	public override bool CanGiveType()
	{
		return CollectibleItemManager.IsManagerActiveAndReady();
	}

	public override void OnGiveReward(RewardData reward, int reasonId, int reasonItemId = 0)
	{
		CollectibleItemManager.Instance.AddPlayerItemQuantityBy(reward.SubType, reward.Value, reasonId, reasonItemId, true);
	}

	public override void OnRollbackReward(RewardData reward, int reasonId, int reasonItemId = 0)
	{
		CollectibleItemManager.Instance.SubtractPlayerItemQuantityBy(reward.SubType, reward.Value, reasonId, reasonItemId);
	}

	public override string GetRewardName(RewardData reward)
	{
		CollectibleItem item = CollectibleItemManager.Instance.GetItem(reward.SubType);
		// A missing item gives an empty name instead of throwing.
		return (item == null) ? string.Empty : item.ItemInfo.Name;
	}
}
