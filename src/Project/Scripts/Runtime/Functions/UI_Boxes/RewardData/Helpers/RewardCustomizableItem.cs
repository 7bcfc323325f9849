/*
 * Handles wardrobe rewards; RewardManager maps the body-part, dress and custom-set types to
 * separate instances of this class. The item id is reward.SubType, and granting passes no
 * quantity, so reward.Value plays no part here. There is no rollback override, so rollback falls
 * to the empty base method.
 */
using com.calnero.managers.rewardManager;
using com.calnero.xml;

/// <summary>
/// Creates a reward with customizable item
/// </summary>
public class RewardCustomizableItem : RewardBase
{
	public override bool CanGiveType()
	{
		return WardrobeManager.IsManagerActiveAndReady();
	}

	public override string GetRewardName(RewardData reward)
	{
		CustomizableItem item = WardrobeManager.Instance.GetCustomizableItem<CustomizableItem>(reward.SubType);
		return (item == null) ? string.Empty : item.ItemInfo.Name;
	}

	public override SpritePath GetSpritePath(RewardData reward)
	{
		var spritePath = new SpritePath();
		// An unknown id returns an empty SpritePath, not null.
		CustomizableItem item = WardrobeManager.Instance.GetCustomizableItem<CustomizableItem>(reward.SubType);
		if (item != null) {
			spritePath = item.ItemInfo.Thumbnail as SpritePath;
		}
		return spritePath;
	}

	public override bool IsValidReward(RewardData reward)
	{
		return WardrobeManager.Instance.IsItemExist(reward.SubType);
	}

	public override void OnGiveReward(RewardData reward, int reasonId, int reasonItemId = 0)
	{
		WardrobeManager.Instance.AddWardrobeElement(reward.SubType, reasonId, reasonItemId, true, true);
	}
}
