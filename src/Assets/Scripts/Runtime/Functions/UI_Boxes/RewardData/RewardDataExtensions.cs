using System.Collections.Generic;
using System.Linq;
using com.calnero.managers.rewardManager;

/// <summary>
/// Extension methods for RewardData class
/// </summary>
public static class RewardDataExtensions
{
	/// <summary>
	/// Per reward type, a list of thresholds mapping a minimum reward value to how many reward
	/// objects to spawn.
	/// </summary>
	private static Dictionary<RewardType, List<RewardAmountDropQuantityPair>> rewardDropQuantityMapByAmount;

	static RewardDataExtensions()
	{
		// Each list is sorted ascending by RewardAmount, which GetToCreateRewardObjectQuantity
		// relies on to stop at the first threshold above the value. Types without an entry spawn a
		// single object.
		rewardDropQuantityMapByAmount = new Dictionary<RewardType, List<RewardAmountDropQuantityPair>>() {
			{ RewardType.Coin,
				new List<RewardAmountDropQuantityPair>(){ 
					new RewardAmountDropQuantityPair(9, 2),
					new RewardAmountDropQuantityPair(19, 3),
					new RewardAmountDropQuantityPair(29, 4),
					new RewardAmountDropQuantityPair(30, 5)
				}.OrderBy(radqp => radqp.RewardAmount).ToList()
			},
			{ RewardType.Experience,
				new List<RewardAmountDropQuantityPair>(){
					new RewardAmountDropQuantityPair(20, 2),
					new RewardAmountDropQuantityPair(21, 3),
				}.OrderBy(radqp => radqp.RewardAmount).ToList()
			}
		};
	}

	/// <summary>
	/// Gets the real value utilizing specific GetRealValue method
	/// </summary>
	public static int GetRealValue(this RewardData reward)
	{
		return RewardManager.Instance.GetRealValue(reward);
	}

	/// <summary>
	/// Gets the sprite path utilizing specific GetSpritePath method
	/// </summary>
	public static com.calnero.xml.SpritePath GetSpritePath(this RewardData reward)
	{
		return RewardManager.Instance.GetSpritePath(reward);
	}

	/// <summary>
	/// Determines how many reward game object will be created for the given RewardData
	/// </summary>
	public static int GetToCreateRewardObjectQuantity(this RewardData reward)
	{
		// Unmapped types, empty lists and values below the lowest threshold all yield one object.
		int quantity = 1;
		if (!rewardDropQuantityMapByAmount.ContainsKey((RewardType)reward.Type)) return quantity;
		
		if (rewardDropQuantityMapByAmount[(RewardType)reward.Type].Count == 0) return quantity;
		
		// Keeps the drop quantity of the highest threshold not above the value. For Coin, 25
		// passes 9 and 19 but not 29, giving 3; 5 stays at 1; 100 gives 5.
		foreach (RewardAmountDropQuantityPair radp in rewardDropQuantityMapByAmount[(RewardType)reward.Type]) {
			if (reward.Value >= radp.RewardAmount) {
				quantity = radp.DropQuantity;
			} else {
				break;
			}
		}

		return quantity;
	}
	
	/// <summary>
	/// Sets label params
	/// </summary>
	public static void SetLocalizationLabelParams(this RewardData reward, LocalizedLabelUI label)
	{
		string textKey = "ui.reward.amount";

		// Skill rewards use their own amount text key.
		if (reward.Type == (byte)RewardType.Skill) {
			textKey = "ui.reward.amount.skill";
		}
		
		string rewardName = RewardManager.Instance.GetRewardName(reward);
		int realValue = reward.GetRealValue();
		// A real value of exactly one shows only the reward name, with no amount.
		if (realValue == 1) {
			label.SetLocalizationTextKey(rewardName);
		} else {
			label.SetLocalizationTextKey(textKey, "Amount", realValue.ToString(), "RewardName", rewardName);
		}
	}

	/// <summary>
	/// Reward amount drop quantity pair class
	/// </summary>
	private class RewardAmountDropQuantityPair
	{

		public RewardAmountDropQuantityPair(int rewardAmount, int dropQuantity)
		{
			this.RewardAmount = rewardAmount;
			this.DropQuantity = dropQuantity;
		}

		#region Properties
		/// <summary>
		/// Gets the drop quantity.
		/// </summary>
		/// <value>
		/// The drop quantity.
		/// </value>
		public int DropQuantity { get; private set; }

		/// <summary>
		/// Gets the reward amount.
		/// </summary>
		/// <value>
		/// The reward amount.
		/// </value>
		public int RewardAmount { get; private set; }
		#endregion
	}
}
