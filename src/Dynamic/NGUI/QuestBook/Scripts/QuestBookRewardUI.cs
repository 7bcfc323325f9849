/*
 * Shows one reward as an icon and an amount label, both filled from reward by ResetInformation on
 * start or when a parent row calls it; PrepareForPool releases the icon's atlas.
 */
using UnityEngine;

using com.calnero.managers.rewardManager;

/// <summary>
/// Quest book reward.
/// </summary>
public class QuestBookRewardUI : BaseUI, IPoolable
{
	#region Variables

	public RewardData reward;

	public UILabel rewardAmount;

	public UISprite rewardIcon;

	#endregion

	#region Helpers

	/// <summary>
	/// Coin, cash, experience, energy and skill rewards show their value; any other type returns an
	/// empty string, which hides the amount label.
	/// </summary>
	private string GetRewardAmountText()
	{
		switch ((RewardType) reward.Type)
		{
			case RewardType.Coin:
			case RewardType.Cash:
			case RewardType.Experience:
			case RewardType.Energy:
				return reward.Value.ToString();
			case RewardType.Skill:
				return reward.Value.ToString();
		}
		return string.Empty;
	}

	private void Start()
	{
		Init();
		ResetInformation();
	}

	#endregion

	#region IPoolable implementation
	public void PrepareForPool()
	{
		ManagerBase<AtlasManager>.Instance.ReleaseAtlas(rewardIcon);
	}

	/// <summary>
	/// Reads reward, so reward must be set before this is called.
	/// </summary>
	public void ResetInformation()
	{
		if (rewardIcon != null)
			ManagerBase<AtlasManager>.Instance.SetSprite(rewardIcon, reward.GetSpritePath());
		if (rewardAmount != null)
		{
			rewardAmount.text = GetRewardAmountText();
			rewardAmount.gameObject.SetActive(!string.IsNullOrEmpty(rewardAmount.text));
		}

		// Toggling the active flag makes Unity call OnDisable and OnEnable on the components
		// again, with the new icon and amount already in place.
		gameObject.SetActive(false);
		gameObject.SetActive(true);
	}
	#endregion
}
