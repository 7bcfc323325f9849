/*
 * Shows a popup profile card for another player or an NPC, with name, gender, level, closet and
 * house values and best skills, plus add, remove and visit friend actions. EvlevoIdCardInfo holds
 * the profile, and PopUpData pairs it with an optional scene object for the target NPC. Start
 * fills the labels, sets which buttons show from friend status and NPC lookup, then sends LockNPC
 * to the target. DestroyPopup sends ReleaseNPC, and each action method ends by calling
 * DestroyPopup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FluxCore;
using FluxCore.Social;
using com.calnero.localization;

/// <summary>
/// Plain profile record, built either field by field or from a FluxCommonData.
/// </summary>
public class EvlevoIdCardInfo
{
	public GenderType Gender;

	public int DecorationValue;

	public int Experience;

	public int Level;

	public int StylePoint;

	public string FluxId;

	public string EvlevoName;

	public string Status;

	public List<int> BestSkills = new List<int>();

	public EvlevoIdCardInfo()
	{
	}

	public EvlevoIdCardInfo(string _FluxId, string _EvlevoName, string _Status, int _Experience, int _Level, int _DecorationValue, int _StylePoint, List<int> _BestSkills, GenderType _Gender)
	{
		// BestSkills takes the caller's list reference, replacing the default empty list, so later
		// changes to that list show up here.
		FluxId = _FluxId; EvlevoName = _EvlevoName;	Status = _Status; Experience = _Experience;	Level = _Level;	DecorationValue = _DecorationValue; StylePoint = _StylePoint; BestSkills = _BestSkills; Gender = _Gender;
	}

	/// <summary>
	/// Status is always the literal "Status" here, and the int gender from common data is cast to
	/// GenderType.
	/// </summary>
	public EvlevoIdCardInfo(string _FluxId, FluxCommonData commonData, string anonVendor = null) : this(_FluxId,
		commonData.EvlevoName,
		"Status",
		commonData.Experience,
		commonData.Level,
		commonData.DecorationValue,
		commonData.StylePoint,
		commonData.BestSkills,
		(GenderType)commonData.Gender) {

	}
}

public class EvlevoIdCardUI : PopUpBase 
{
	/// <summary>
	/// TargetNpc may be null when the card is not opened from an NPC in the scene.
	/// </summary>
	public class PopUpData : PopUpDataBase
	{
		public EvlevoIdCardInfo CardInfo;
		public GameObject TargetNpc;
	}

	public LocalizedLabelUI relationLevel;

	/// <summary>
	/// Holds the first instance to run Start; any later Start while it is set only logs an error.
	/// </summary>
	public static EvlevoIdCardUI activeEvlevoIdCardUI;

	public UIButton addFriend;

	public UIButton changeRelationship;

	public UIButton removeFriend;

	public UIButton visit;

	public UIGrid skillGrid;

	public UILabel closetValue;

	public UILabel houseValue;

	public UILabel level;

	public UILabel evlevoName;

	public UISprite genderIcon;

	public UISprite indicator;

	public UISprite speechIcon;

	public GameObject relationContent;

	public UISprite[] relationIcons;

	public LocalizedLabelUI randomQuote;

	/// <summary>
	/// Filled in Start and reloaded by RandomQuote if still null.
	/// </summary>
	private List<string> randomQuoteKeys;

	public void AddFriend()
	{
		EvlevoIdCardInfo cardInfo = (popUpData as EvlevoIdCardUI.PopUpData).CardInfo;
		// Rebuilds common data from the card; FluxId travels as a separate argument and Status is
		// not carried.
		FluxCommonData commonData = new FluxCommonData()
		{
			Experience = cardInfo.Experience,
			Level = cardInfo.Level,
			DecorationValue = cardInfo.DecorationValue,
			StylePoint = cardInfo.StylePoint,
			EvlevoName = cardInfo.EvlevoName,
			BestSkills = cardInfo.BestSkills,
			Gender = (int)cardInfo.Gender
		};

		FriendHelper.AddFriend(cardInfo.FluxId, commonData, delegate
		{
			SingletonComponent<LogManager>.Instance.logAction(1103050, 0);
		}, delegate
		{
			SingletonComponent<LogManager>.Instance.logAction(1103060, 0);
		});
		
		// Runs as soon as FriendHelper.AddFriend returns, so it does not wait for either callback
		// if they fire later.
		DestroyPopup();
	}

	public void ChangeRelationship()
	{
	}

	/// <summary>
	/// ReleaseNPC undoes the LockNPC sent in Start and is sent before the base popup teardown.
	/// </summary>
	public override void DestroyPopup()
	{
		EvlevoIdCardUI.PopUpData popUpData = this.popUpData as EvlevoIdCardUI.PopUpData;
		if (popUpData != null && popUpData.TargetNpc != null)
		{
			popUpData.TargetNpc.SendMessage ("ReleaseNPC");
		}
		base.DestroyPopup ();
	}

	public void RemoveFriend()
	{
		EvlevoIdCardUI.PopUpData popUpData = this.popUpData as EvlevoIdCardUI.PopUpData;
		if (popUpData != null && popUpData.CardInfo != null)
		{
			SingletonComponent<LogManager>.Instance.logAction(1103070, 0);
			FriendHelper.RemoveFriend(popUpData.CardInfo.FluxId, popUpData.CardInfo.EvlevoName);
		}

		DestroyPopup();
	}

	public void VisitFriend()
	{
		LoadingProgressPanelUI.CreateLoadingProgress("ui.popup.loadingprogress.visitfriend", 15);
		SingletonComponent<LogManager>.Instance.logAction(1103080, 0);
		ManagerBase<VisitManager>.Instance.VisitFriend((popUpData as EvlevoIdCardUI.PopUpData).CardInfo.FluxId);
		DestroyPopup();
	}

	private void CreateSkillCard(int skillId, Transform parent)
	{
		// The prefab is loaded on every call; if it is missing the skill is skipped silently.
		GameObject skillCardPrefab = Resources.Load<GameObject>("Prefabs/EvlevoPassportSkill");
		if (skillCardPrefab == null)
		{
			return;
		}
		GameObject skillCard = NGUITools.AddChild(parent.gameObject, skillCardPrefab);
		skillCard.transform.parent = parent;

		UISprite skillIcon = skillCard.GetComponent<UISprite>();
		string skillName = ManagerBase<SkillManager>.Instance.GetSkillContainer().GetSkill(skillId).Name;
		// A skill named "Cooking" gives sprite "skill_icon_cooking" and object name
		// "Skill_Cooking".
		skillIcon.spriteName = "skill_icon_" + skillName.ToLowerInvariant();

		skillIcon.name = "Skill_" + skillName;
	}

	private void RefreshGrids()
	{
		if (skillGrid != null)
		{
			skillGrid.Reposition();
		}
	}

	private void Start()
	{
		// Must be set before base.Init, which reads the popup data.
		this.popUpData.DarkenPopUpBackground = false;
		base.Init();

		randomQuoteKeys = SingletonComponent<LocalizationManager>.Instance.GetLocalizationKeysWithPrefix("ui.popup.passport.quote.");

		if (activeEvlevoIdCardUI == null)
		{
			activeEvlevoIdCardUI = this;
		} else {
			SingletonComponent<LogManager>.Instance.logError("Multiple UI instance", LogPriority.Normal, null, null, null);
		}

		EvlevoIdCardUI.PopUpData popUpData = this.popUpData as EvlevoIdCardUI.PopUpData;
		if (popUpData != null)
		{
			if (popUpData.CardInfo != null)
			{
				if (popUpData.TargetNpc != null)
				{
					// Maps the NPC's world position into NGUI camera space; only x is used, so the
					// card and its indicator line up horizontally over the NPC.
					Vector3 firstPos = Util.ConvertCameraPosToAnother(popUpData.TargetNpc.transform.position, Camera.main, Util.GetNguiCamera());
					transform.position = new Vector3(firstPos.x, transform.position.y + 0.5f, transform.position.z);
					if (indicator != null)
					{
						indicator.transform.SetPositionX(firstPos.x);
					}
				}

                Npc npc = ManagerBase<CustomEvlevoManager>.Instance.npcCollection.FindNpcWithFluxId(popUpData.CardInfo.FluxId);
                bool isNpc = npc != null;

				bool isFriend = SingletonComponent<FriendManager>.Instance.IsFriend(popUpData.CardInfo.FluxId);

                // For an NPC, npc.Name is a localization key; for a player, the stored name is
                // shown as is.
                evlevoName.text = isNpc ? SingletonComponent<LocalizationManager>.Instance.GetLocalizedString(npc.Name) : popUpData.CardInfo.EvlevoName;
				genderIcon.spriteName = popUpData.CardInfo.Gender == GenderType.Female ? "FriendCardFemale_icon" : "FriendCardMale_icon";
				level.text = popUpData.CardInfo.Level.ToString();
				closetValue.text = popUpData.CardInfo.StylePoint.ToString();
				// House value is style plus decoration, e.g. 120 + 30 shows 150.
				houseValue.text = (popUpData.CardInfo.StylePoint + popUpData.CardInfo.DecorationValue).ToString();

				if (skillGrid != null)
				{
					foreach (int skillId in popUpData.CardInfo.BestSkills)
					{
						CreateSkillCard(skillId, skillGrid.transform);
					}
				}

				if (isFriend)
				{
					addFriend.gameObject.SetActive(false);
					if (ManagerBase<VisitManager>.Instance.IsVisitMode()){
						visit.gameObject.SetActive(false);
					}
					removeFriend.gameObject.SetActive(false);
					randomQuote.gameObject.SetActive(false);
					speechIcon.gameObject.SetActive(false);

                    if(!isNpc) {
					    RelationLevel relationLevel = ManagerBase<VisitManager>.Instance.GetCurrentRelationLevel(popUpData.CardInfo.FluxId);
					    this.relationLevel.SetLocalizationTextKey(relationLevel.Title);
					    this.relationLevel.SetColor(relationLevel.Type.GetTypeColor());
					    if (relationLevel.Type != RelationType.Acquiantance)
					    {
						    // Requires at least four relation icons; with Level 2, icons 0 and 1
						    // are white and 2 and 3 are grey.
						    for (int i = 0; i < 4; i++)
						    {
							    ManagerBase<AtlasManager>.Instance.SetSprite(relationIcons [i], relationLevel.Type.GetIcon());
							    if (i < relationLevel.Level)
							    {
								    relationIcons[i].color = new Color(1, 1, 1);
							    }
							    else
							    {
								    relationIcons[i].color = new Color(0.5f, 0.5f, 0.5f);
							    }
						    }
					    }
					    else
					    {
						    relationContent.gameObject.SetActive(false);
					    }
                    }
				}
				else
				{
					// Only friends can be visited.
					visit.gameObject.SetActive(false);
				}

				// Also runs for NPC friends, turning the speech icon and quote back on after the
				// friend branch hid them.
				if (!isFriend || isNpc)
				{
					removeFriend.gameObject.SetActive(false);
					relationLevel.gameObject.SetActive(false);
					relationContent.SetActive(false);
					speechIcon.gameObject.SetActive(true);
					RandomQuote();
				}

				changeRelationship.gameObject.SetActive(false);

				RefreshGrids();
			}

			// Sent whenever a target exists, even without card info, matching the release in
			// DestroyPopup.
			if (popUpData.TargetNpc != null)
			{
				popUpData.TargetNpc.SendMessage ("LockNPC");
			}
		}
	}

	private void RandomQuote() {
		if(randomQuoteKeys == null) {
			randomQuoteKeys = SingletonComponent<LocalizationManager>.Instance.GetLocalizationKeysWithPrefix("ui.popup.passport.quote.");
		}

		// Range with ints excludes the maximum, so the index stays in [0, Count); the key list
		// must not be empty.
		string key = randomQuoteKeys[UnityEngine.Random.Range(0,randomQuoteKeys.Count)];
		randomQuote.SetLocalizationTextKey(key);
	}
}
