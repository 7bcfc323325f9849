/*
 * Grants decorations by creating reward.Value storage elements of item SubType and registering
 * each one as owned in the house. Readiness needs both StorageManager and HouseManager. There is
 * no rollback override.
 */
using com.calnero.managers.rewardManager;
using com.calnero.xml;

/// <summary>
/// Creates a reward with decoration
/// </summary>
public class RewardDecoration : RewardBase
{
	public override bool CanGiveType()
	{
		return StorageManager.IsManagerActiveAndReady() && HouseManager.IsManagerActiveAndReady();
	}

	public override string GetRewardName(RewardData reward)
	{
		Decoration item = StorageManager.Instance.decorItemCollection.GetDecorationDetailsById(reward.SubType);
		return (item == null) ? string.Empty : item.ItemInfo.Name;
	}

	public override SpritePath GetSpritePath(RewardData reward)
	{
		var spritePath = new SpritePath();
		Decoration item = StorageManager.Instance.decorItemCollection.GetDecorationDetailsById(reward.SubType);
		if (item != null) {
			spritePath = item.ItemInfo.Thumbnail as SpritePath;
		}
		return spritePath;
	}

	public override bool IsValidReward(RewardData reward)
	{
		return StorageManager.Instance.IsItemExist(reward.SubType);
	}

	public override void OnGiveReward(RewardData reward, int reasonId, int reasonItemId = 0)
	{
		// A Value of zero or less adds nothing.
		for (int i = 0; i < reward.Value; ++i) {
			StorageElement storageElement = StorageManager.Instance.AddElementToStorage(reward.SubType);
			// A null storage element is skipped, so fewer than Value decorations may be added.
			// Each successful copy is registered under its generated id, and the room is saved
			// once per copy.
			if (storageElement != null) {
				HouseManager.Instance.AddOwnedDecoration(storageElement.ItemId, storageElement.GeneratedId, reasonId);
				HouseManager.Instance.SaveRoom(true);
			}
		}
	}
}
