/*
 * Handles coin rewards by adding or removing reward.Value units of the Coin currency through
 * InventoryManager, and shows a fixed drop thumbnail.
 */
using com.calnero.managers.rewardManager;
using com.calnero.xml;

public class RewardCoin : RewardBase
{
	public override SpritePath GetSpritePath(RewardData reward)
	{
		return new SpritePath() {
			AtlasName = "DropThumbnails",
			SpriteName = "reward_coin"
		};
	}

	public override bool CanGiveType()
	{
		return InventoryManager.IsManagerActiveAndReady();
	}

	public override void OnGiveReward(RewardData reward, int reasonId, int reasonItemId = 0)
	{
		InventoryManager.Instance.IncreaseInventoryItem(CurrencyTypes.Coin, reward.Value, reasonId, reasonItemId);
	}

	public override void OnRollbackReward(RewardData reward, int reasonId, int reasonItemId = 0)
	{
		InventoryManager.Instance.DecreaseInventoryItem(CurrencyTypes.Coin, reward.Value, reasonId, reasonItemId);
	}

	public override string GetRewardName(RewardData reward)
	{
		// The key is "ui.reward." plus the lower-cased enum name, so a Coin reward yields
		// "ui.reward.coin"; renaming the enum member changes the key.
		return "ui.reward." + ((RewardType)reward.Type).ToString().ToLowerInvariant();
	}
}
