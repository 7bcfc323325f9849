/*
 * Shows a confirmation popup for dropping one friend. Start copies the friend's id and name from
 * the popup data, fills the name label and draws the current relation level. The remove button
 * asks FriendManager to remove that id. Both buttons log an action id and then destroy the popup.
 */
using UnityEngine;
using FluxCore;
using FluxCore.Social;

public class RemoveFriendPopUp : PopUpBase 
{
	public class PopUpData : PopUpDataBase
	{
		public string friendFluxId;
		public string friendName;
	}

	public UIButton			closeButton;
	public UIButton			removeButton;
	public UILabel			friendNameLabel;
	public GameObject 		relationIcons;
	public UISprite[]		relationIconSprites;
	public LocalizedLabelUI	relationLevelTitle;

	string friendName;
	string friendFluxId;

	public void CloseButtonClicked()
	{
		SingletonComponent<LogManager>.Instance.logAction(1204020);
		DestroyPopup();
	}

	public void RemoveFriendClicked()
	{
		SingletonComponent<LogManager>.Instance.logAction(1204010);
		// With no id, no removal request is sent, but the popup still closes below.
		if (friendFluxId != null)
		{
			SingletonComponent<FriendManager>.Instance.RemoveFriend(friendFluxId, () =>
				{ 
					SingletonComponent<LogManager>.Instance.log("Friend Removed --> " + friendFluxId);
				});
		}
		
		// Closes at once without waiting for the removal callback, which only writes a log line.
		DestroyPopup();
	}

	// Use this for initialization
	void Start () 
	{
		base.Init();

		PopUpData typedPopupData = popUpData as PopUpData;
		if (typedPopupData != null)
		{
			this.friendFluxId = typedPopupData.friendFluxId;
			this.friendName = typedPopupData.friendName;
		}

		if (this.friendNameLabel != null && this.friendName != null)
		{
			this.friendNameLabel.text = this.friendName;
		}

		this.RefreshRelationInfo();
	}

	void RefreshRelationInfo()
	{
		RelationLevel currentLevel = ManagerBase<VisitManager>.Instance.GetCurrentRelationLevel(friendFluxId);

		// A null level leaves the title and the icons untouched.
		if (currentLevel == null)
		{
			SingletonComponent<LogManager>.Instance.logError("RelationLevel is null");
			return;
		}

		if (currentLevel.Type != RelationType.Acquiantance)
		{
			this.relationIcons.SetActive(true);

			// Every sprite gets the relation type's icon, and the first Level of them are white
			// while the rest are grey. With Level 2 and five sprites, indices 0 and 1 are lit and
			// 2 to 4 are dimmed.
			for (int i = 0; i < this.relationIconSprites.Length; i++)
			{
				this.relationIconSprites[i].spriteName = currentLevel.Type.GetIcon().SpriteName;
				if (i < currentLevel.Level)
					this.relationIconSprites[i].color = new Color(1f, 1f, 1f);
				else
					this.relationIconSprites[i].color = new Color(.5f, .5f, .5f);
			}
		}
		else
		{
			this.relationIcons.SetActive(false);
		}

		this.relationLevelTitle.SetLocalizationTextKey(currentLevel.Title);
		this.relationLevelTitle.SetColor(currentLevel.Type.GetTypeColor());
	}
}
