/*
 * Drives one dress-up shop button through five states whose indices match the children added in
 * Start: 0 Normal, 1 Tried, 2 Sold, 3 Locked, 4 SoldEquipped. Player taps (buy, wear, remove)
 * change the state and call the wardrobe, inventory and character managers. Wardrobe selection and
 * level events also move this button's state when other buttons act. RefreshState sets the state
 * from ownership and the list of worn item names, and ResetInformation shows or hides the remove
 * button.
 */
using System.Collections.Generic;
using FluxCore;
using UnityEngine;
using com.calnero.tracer;

public class DressUpButtonUI : MenuItemBaseUI, ICustomizableItemSubscriber, ILevelSubscriber, ISubscriber
{
	private const int purchaseItemLogEvent = 2204010;

	public string animName;
	public GameObject crossButton;
	public bool isFirstScene = false;

	/// <summary>
	/// Ignored while the character is busy; does nothing if the player cannot afford the price.
	/// </summary>
	public void BuyButtonClicked()
	{
		if (ManagerBase<CharacterManager>.Instance.IsCharacterBusy())
		{
			return;
		}

		if (ManagerBase<InventoryManager>.Instance.CheckCurrency(itemBase.ItemInfo.Price))
		{
			//Take money from player
			ManagerBase<InventoryManager>.Instance.DecreaseInventoryItem(itemBase.ItemInfo.Price, purchaseItemLogEvent, itemBase.ItemInfo.Id);

			// wardrobe element create
			ManagerBase<WardrobeManager>.Instance.AddWardrobeElement(itemBase as CustomizableItem, purchaseItemLogEvent, itemBase.ItemInfo.Id);

			//state change
			ChangeState(4);

			//for quest
			ManagerBase<WardrobeManager>.Instance.WearQuestInputs(itemBase as CustomizableItem);
			//for quest for purchase
			ManagerBase<WardrobeManager>.Instance.BuyCustomizableItemQuestInputs(itemBase as CustomizableItem);
			if (itemBase.ItemInfo.Price.CurrencyType == CurrencyTypes.OutFit)
			{
				SingletonComponent<com.calnero.tracer.TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.SpendOutfitCoin, new string[]
				{
					"StoreName", "store.dressup",
					"Amount", itemBase.ItemInfo.Price.Amount.ToString()
				});
			}

			// The reward spawn point is the character's screen position. It goes from world to
			// main-camera viewport, drops depth, then goes back to world through the UI camera
			// that renders this button's layer.
			Vector3 charPos = ManagerBase<CharacterManager>.Instance.character.transform.position;
			Vector3 viewportPoint = Camera.main.WorldToViewportPoint(charPos);
			viewportPoint.z = 0f;
			Vector3 homePoint = NGUITools.FindCameraForLayer(this.gameObject.layer).ViewportToWorldPoint(viewportPoint);

			// Rewards use the price converted to the outfit currency. For example, a converted 100
			// with coefficient 0.5 gives 100 style points and 50 experience, the product truncated
			// to int.
			int convertedPrice = ManagerBase<InventoryManager>.Instance.ConvertCurrency(itemBase.ItemInfo.Price, CurrencyTypes.OutFit).Amount;

			UIDropFactory.CreateHomeValueDrop(ScoreType.StylePoint, convertedPrice, purchaseItemLogEvent, itemBase.ItemInfo.Id, homePoint);

			float rewardCoefficient = ManagerBase<GameManager>.Instance.GetGameSettingFloat("DressExperienceRewardCoefficient");

			UIDropFactory.CreateRewardAtUiPosition(
				new com.calnero.managers.rewardManager.RewardData(
					(int)RewardType.Experience,
					0,
					(int)(convertedPrice * rewardCoefficient)
				), purchaseItemLogEvent, itemBase.ItemInfo.Id, homePoint, Vector2.one * 200f);

			SingletonComponent<LogManager>.Instance.logAction(purchaseItemLogEvent, itemBase.ItemInfo.Id);
			SingletonComponent<com.calnero.sounds.SoundManager>.Instance.PlaySound("sfx_avatar_purchase_item");
		}
	}

	public void ClickedOnSoldState()
	{
	}

	public void CrossButtonClicked()
	{
		if (ManagerBase<CharacterManager>.Instance.IsCharacterBusy())
		{
			return;
		}

		// Removing a tried item returns it to Normal, and removing an equipped owned item returns
		// it to Sold. The wardrobe deselect call runs in every non-busy case.
		if (currentState == 1)
		{
			ChangeState(0);//change state to normal
		}
		else if (currentState == 4)
		{
			ChangeState(2);//change to sold state
		}

		ManagerBase<WardrobeManager>.Instance.DeselectCustomizableItem(itemBase as CustomizableItem);
	}

	public void DressUpItemSelected()
	{
		if (ManagerBase<CharacterManager>.Instance.IsCharacterBusy())
		{
			return;
		}

		// Wearing moves Normal to Tried and Sold to SoldEquipped; the latter also counts as a wear
		// for quests. Other states stay as they are, but the item is still selected.
		if (currentState == 0)
		{
			ChangeState(1);//change state to tried
		}
		else if (currentState == 2)
		{
			ChangeState(4);//change to sold equiped
			ManagerBase<WardrobeManager>.Instance.WearQuestInputs(itemBase as CustomizableItem);
		}

		SingletonComponent<com.calnero.sounds.SoundManager>.Instance.PlaySound("sfx_wear_item");
		ManagerBase<WardrobeManager>.Instance.SelectCustomizableItem(itemBase as CustomizableItem);

		//Reset animation
		DynamicAnimationController anim = ManagerBase<CharacterManager>.Instance.character.GetComponent<DynamicAnimationController>();

		if (anim != null)
		{
			Animation animation = anim.gameObject.GetComponent<Animation>();
			if (animation != null)
			{
				// The category animation starts only if a different clip is current, followed by
				// the idle clip, so repeated taps do not restart it.
				if (animation.clip == null || animation.clip.name != animName)
				{
					anim.PlayAnimations(new string[] { animName, "idle_default" });
				}
			}
		}
	}

	public void RefreshRequiredLevelLabel()
	{
		// Index 3 is the Locked group, whose label shows the required level.
		conditionalGroups[3].GetComponentInChildren<UILabel>().text = "Level " + itemBase.ItemInfo.GetRequiredLevel();
	}

	public void RefreshState(List<string> itemList)
	{
		if (itemList == null)
		{
			SingletonComponent<LogManager>.Instance.logError("itemList cannot be null", LogPriority.HIGH, "DressUpButtonUI", "RefreshState");
			return;
		}

		WardrobeElement wardrobeItem = ManagerBase<WardrobeManager>.Instance.FindInWardrobeWithId(itemBase.ItemInfo.Id);

		if (wardrobeItem != null)
		{
			// Checked in order. Owned, active and listed gives Tried on the first scene, otherwise
			// SoldEquipped. Any other owned item is Sold. An unowned but listed item is Tried. An
			// unowned item below the required level is Locked, except on the first scene. Anything
			// else is Normal.
			if (wardrobeItem.IsActive && isFirstScene && itemList.Contains(itemBase.ItemInfo.Name))
			{
				ChangeState(1);
			}
			else if (wardrobeItem.IsActive && itemList.Contains(itemBase.ItemInfo.Name))
			{
				ChangeState(4);
			}
			else
			{
				ChangeState(2);
			}
		}
		else if (itemList.Contains(itemBase.ItemInfo.Name))
		{
			ChangeState(1);
		}
		else
		{
			if (ManagerBase<LevelManager>.Instance.Level < itemBase.ItemInfo.GetRequiredLevel() && isFirstScene == false)
			{
				ChangeState(3);
				RefreshRequiredLevelLabel();
			}
			else
			{
				ChangeState(0);
			}
		}
	}

	private void Start()
	{
		Init();

		// The order of these adds defines the state indices used by every ChangeState call.
		if (conditionalGroups == null || conditionalGroups.Count == 0)
		{
			conditionalGroups.Add(FindChildWithName("Normal"));
			conditionalGroups.Add(FindChildWithName("Tried"));
			conditionalGroups.Add(FindChildWithName("Sold"));
			conditionalGroups.Add(FindChildWithName("Locked"));
			conditionalGroups.Add(FindChildWithName("SoldEquipped"));
		}

		// Lets drags that start on the Normal group scroll the parent list.
		conditionalGroups[0].GetComponent<UIDragScrollView>().scrollView = transform.parent.GetComponent<UIScrollView>();
	}

	public override void ResetInformation()
	{
		Refresh();

		if (crossButton != null)
		{
			WardrobeManager wardrobeManager = ManagerBase<WardrobeManager>.Instance;
			CustomizableItem cItem = itemBase as CustomizableItem;

			// Hidden only for items the player owns that are also default items.
			if (wardrobeManager.DoesPlayerHaveWardrobeElement(cItem.ItemType, itemBase.ItemInfo.Id) &&
				wardrobeManager.IsDefaultCustomizableItem(cItem.ItemType, itemBase.ItemInfo.Id))
			{
				crossButton.SetActive(false);
			}
			else
			{
				crossButton.SetActive(true);
			}
		}

		// Toggling the object off and on re-runs its OnDisable and OnEnable callbacks.
		this.gameObject.SetActive(false);
		this.gameObject.SetActive(true);
	}

	//-------------------------------------------------------------------------------------------
	// Subscribe & Unity Delegates
	public void CancelSubscription()
	{
		if (ManagerBase<LevelManager>.IsManagerActive())
		{
			ManagerBase<LevelManager>.Instance.RemoveDelegate(this);
		}
		if (ManagerBase<WardrobeManager>.IsManagerActive())
		{
			ManagerBase<WardrobeManager>.Instance.RemoveDelegate(this, new List<WardrobeEventType> {
				WardrobeEventType.CustomizableItemSelected,
				WardrobeEventType.CustomizableItemDeselected
			});
		}
	}

	public void LevelRefreshed(string prefName, int oldValue, int newValue)
	{
		if (prefName == "Level")
		{
			// Only Locked and Normal swap on a level change; leaving Locked always goes to Normal.
			if (ManagerBase<LevelManager>.Instance.Level < itemBase.ItemInfo.GetRequiredLevel())
			{
				if (currentState != 3)
				{
					ChangeState(3);
					RefreshRequiredLevelLabel();
				}
			}
			else if (currentState == 3)
			{
				ChangeState(0);
			}
		}
	}

	public void Subscribe()
	{
		ManagerBase<LevelManager>.Instance.AddDelegate(this);
		ManagerBase<WardrobeManager>.Instance.AddDelegate(this, new List<WardrobeEventType> {
			WardrobeEventType.CustomizableItemSelected,
			WardrobeEventType.CustomizableItemDeselected
		});
	}

	// ICustomizableItemSubscriber
	public void CustomizableItemBought(CustomizableItem cItem)
	{
		if (cItem == null)
		{
			SingletonComponent<LogManager>.Instance.logError("cItem cannot be null", LogPriority.HIGH, "DressUpButtonUI", "CustomizableItemBought");
			return;
		}
		if (cItem.ItemInfo.Id == itemBase.ItemInfo.Id)
		{
			ChangeState(1);
		}
	}

	public void CustomizableItemDeselected(CustomizableItem cItem, bool onlyRefresh)
	{
		if (cItem == null)
		{
			SingletonComponent<LogManager>.Instance.logError("cItem cannot be null", LogPriority.HIGH, "DressUpButtonUI", "CustomizableItemDeselected");
			return;
		}

		if (cItem.ItemInfo.Id == itemBase.ItemInfo.Id)
		{
			// Deselection undoes wearing: Tried goes to Normal, and SoldEquipped goes to Sold.
			if (currentState == 1)//Tried
			{
				ChangeState(0);//Normal
			}
			else if (currentState == 4)//Sold Equiped
			{
				ChangeState(2);//Sold
			}
		}
	}

	public void CustomizableItemSelected(CustomizableItem cItem)
	{
		if (cItem == null)
		{
			SingletonComponent<LogManager>.Instance.logError("cItem cannot be null", LogPriority.HIGH, "DressUpButtonUI", "CustomizableItemSelected");
			return;
		}

		if (itemBase.ItemInfo.Id == cItem.ItemInfo.Id)
		{
			if (currentState == 0)
			{
				ChangeState(1);//Normal to Tried
			}
			else if (currentState == 2)
			{
				ChangeState(4);//Sold to Sold Equiped
			}
		}
		else if (ManagerBase<WardrobeManager>.Instance.CheckItemSubCategories(cItem, itemBase as CustomizableItem))
		{
			if (currentState == 1)
			{
				ChangeState(0);//Tried to Normal
			}
			else if (currentState == 4)
			{
				ChangeState(2);//Sold Equiped to Sold
			}
		}
	}
}
