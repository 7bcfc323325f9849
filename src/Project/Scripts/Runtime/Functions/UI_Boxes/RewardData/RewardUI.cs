/*
 * Shows one reward entry. ResetInformation, run on Start, sets the icon from the reward's sprite
 * path through AtlasManager, writes the amount and renames the object. PrepareForPool releases
 * that atlas before the object is pooled.
 */
using UnityEngine;
using com.calnero.managers.rewardManager;
using com.calnero.xml;

public class RewardUI : MonoBehaviour, IPoolable
{
	public RewardData rewardInfo;
	public UILabel rewardAmount;
	public UISprite divider;
	public UISprite rewardIcon;
	[SerializeField] private bool disableDivider;
	public bool xAmount = true;

	#region Public Methods
	public void ActivateDivider(bool activate)
	{
		if (disableDivider)
			return;

		divider.gameObject.SetActive(activate);
	}
	#endregion

	#region MonoBehaviour Callbacks
	void Start()
	{
		ResetInformation();
	}
	#endregion

	public void PrepareForPool()
	{
		AtlasManager.Instance.ReleaseAtlas(rewardIcon);
	}

	public void ResetInformation()
	{
		SpritePath spritePath = rewardInfo.GetSpritePath();
		if (rewardIcon != null)
			AtlasManager.Instance.SetSprite(rewardIcon, spritePath);
		if (rewardAmount != null)
			rewardAmount.text = (xAmount) ? "x" + rewardInfo.Value : rewardInfo.Value.ToString();
		name = "RewardInfo" + rewardInfo.Type;

		if (disableDivider && divider != null) {
			// Destroys only the sprite component, leaving its GameObject in place.
			Object.Destroy(divider);
			divider = null;
		}
	}
}
