/*
 * Shows one reward and completes it in two steps. Create commits the reward with RewardManager and
 * then requests the popup with the data. The close button submits the same reward, runs the
 * optional callback, plays the "Hide" clip and destroys the popup once the clip's length has
 * passed.
 */
using System;

using UnityEngine;

using com.calnero.managers.rewardManager;

using FluxCore;

public class RewardSinglePopUp : PopUpBase
{
	/// <summary>
	/// Being private, this data can only be built by Create.
	/// </summary>
	private class PopUpData : PopUpDataBase
	{
		public System.Action ClaimCallback;
		public RewardData GivenReward;
		public int ReasonId;
		public int ReasonItemId;
		public string Title;
	}

	[SerializeField]
	private LocalizedLabelUI RewardAmount;
	[SerializeField]
	private UISprite RewardSprite;
	[SerializeField]
	private LocalizedLabelUI RewardTitle;

	public static void Create(RewardData reward, 
		string title, 
		int reasonId, 
		int reasonItemId = 0,
		Action callback = null)
	{
		SingletonComponent<RewardManager>.Instance.CommitReward(reward, reasonId, reasonItemId);

		// The reward is committed before the popup is requested.
		ManagerBase<PopUpManager>.Instance.CreatePopUp("RewardSinglePopUp", new PopUpMeta
			{
				Data = new PopUpData
				{
					ClaimCallback = callback,
					GivenReward = reward,
					ReasonId = reasonId,
					ReasonItemId = reasonItemId,
					Title = title
				}
			});
	}

	public void OnCloseButtonClick()
	{
		Animation animation = this.GetComponent<Animation>();
		var hideClip = animation.GetClip("Hide");
		animation.Play(hideClip.name);

		// Submit the reward
		var popupData = this.popUpData as PopUpData;

		// Without valid data nothing is submitted or called back, but the hide animation and
		// delayed destroy still happen.
		if (popupData != null)
		{
			SingletonComponent<RewardManager>.Instance.SubmitReward(popupData.GivenReward, popupData.ReasonId, popupData.ReasonItemId);
			if (popupData.ClaimCallback != null)
			{
				popupData.ClaimCallback.Invoke();
			}
		}
		
		// Destroy popup when animation end
		this.CallAfterNSecond(hideClip.length, DestroyPopup);
	}

	private void Start()
	{
		Init();

		var popupData = this.popUpData as PopUpData;
		// Missing data or a missing reward destroys the popup before any label or sprite is set.
		if (popupData == null || popupData.GivenReward == null)
		{
			DestroyPopup();
			return;
		}

		// Initialize title
		this.RewardTitle.SetLocalizationTextKey(popupData.Title);
		
		// Initialize reward texts
		popupData.GivenReward.SetLocalizationLabelParams(this.RewardAmount);
			
		// Initialize icon
		ManagerBase<AtlasManager>.Instance.SetSprite(this.RewardSprite, 
		                                             popupData.GivenReward.GetSpritePath());
	}

	protected override void OnDestroy()
	{
		// Release the atlas if there is no other reference to this atlas.
		ManagerBase<AtlasManager>.Instance.ReleaseAtlas(this.RewardSprite);
		base.OnDestroy();
	}
}
