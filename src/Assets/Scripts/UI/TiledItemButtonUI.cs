/*
 * A decoration-menu button for a tiled item, either a floor tile or a wallpaper. It shows a Lock,
 * MaxBought or Normal state from the item's requirements and stack limit, keeps an "owned/limit"
 * quantity label, and rechecks on inventory, level and owned-decoration callbacks. Clicking it in
 * state 0 while ready puts the item on the matching BackgroundGenerator as a trial, plays the
 * panel tween in reverse and opens the trial edit menu. isReady blocks further clicks until the
 * tween's finish callback restores it.
 */
using com.calnero.tracer;
using System;
using System.Collections.Generic;
using UnityEngine;
using FluxCore;

public class TiledItemButtonUI : MenuItemBaseUI, IInventorySubscriber, ILevelSubscriber, IOwnedDecorationSubscriber, ISubscriber
{
	public UISprite itemMask;

	public UILabel quantityLabel;

	private TweenPosition panelTween;

	/// <summary>
	/// Cleared when a trial starts and set again by SetButtonReady when the panel tween finishes.
	/// </summary>
	private bool isReady = true;

	/// <summary>
	/// At most one TiledItemUI is created; nothing is added when no center anchor exists.
	/// </summary>
	public void AddTrialItemEditMenu(BackgroundGenerator bgGenerator)
	{
		//add trial window to the ui only if it's not already there		
		if (GameObject.FindObjectOfType<TiledItemUI>() == null)
		{
			TiledItemUI tui = MenuPrefabs.TiledItemEditMenu().GetComponent<TiledItemUI>();
			UIAnchor center = Util.FindAnchor(UIAnchor.Side.Center);
			if (center == null)
			{
				return;
			}
			tui.transform.parent = center.transform;

			UIAnchor anchor;
			if (((TiledItem)itemBase).Type == TiledItemType.FloorTile)
			{
				anchor = Util.FindAnchor(UIAnchor.Side.Bottom);
			}
			else
			{
				anchor = Util.FindAnchor(UIAnchor.Side.Top);
			}
			// The menu sits midway between the center anchor and the bottom anchor for floor
			// tiles, or the top anchor otherwise. For example, center 0 and anchor 300 gives y
			// 150.
			tui.transform.localPosition = new Vector3(0, (center.transform.localPosition.y + anchor.transform.localPosition.y) / 2, 0);
			tui.transform.localScale = Vector3.one;

			tui.bgGenerator = bgGenerator;
		}
	}

	public void CheckButtonState()
	{
		if (itemBase != null)
		{
      		if(this.gameObject == null){
         		UnityEngine.Debug.LogError("CheckButtonState --> " + itemBase.ItemInfo.Name + " --> GameObject --> gameobject is null");
      		}
			
			// Any unmet requirement locks the button. Only one lock child is shown, and a quest
			// requirement takes priority over a level requirement.
			List<com.calnero.requirements.Requirement> requirements = itemBase.ItemInfo.CheckRequirements();
			if (requirements.Count > 0)
			{
				ChangeState((int)DecorationButtonState.Lock);
				foreach (Transform child in conditionalGroups[(int)DecorationButtonState.Lock].transform)
					child.gameObject.SetActive(false);
				//Activate only one
				if (requirements.Find(r => r.Type == RequirementType.Quest || r.Type == RequirementType.SideQuest) != null)
				{
					(conditionalGroups[(int)DecorationButtonState.Lock].transform.Find("Quest")).gameObject.SetActive(true);
				}
				else if (requirements.Find(r => r.Type == RequirementType.Level) != null)
				{
					(conditionalGroups[(int)DecorationButtonState.Lock].transform.Find("Level")).gameObject.SetActive(true);
				}
				else
				{
					Debug.LogError("New requirement for items?");
				}
			}
			else if (itemBase.ItemInfo.HasStackLimit() && HouseManager.Instance.GetItemQuantity(itemBase.ItemInfo.Name) >= itemBase.ItemInfo.GetStackLimit())
			{
				ChangeState((int)DecorationButtonState.MaxBought);
			}
			else
			{
                // Task data is reported only on the change from Lock to Normal, not on repeated
                // Normal checks.
                if (currentState == (int)DecorationButtonState.Lock)
                {
                    TaskTraceService.Instance.DataInputForActiveTask(TaskTypes.StoreBuy, new string[] { "ItemName", itemBase.ItemInfo.Name, "StoreName", "store.decoration" });
                }
                ChangeState((int)DecorationButtonState.Normal);
			}
		}
	}

	public override void ResetInformation()
	{
		base.ResetInformation();
		Refresh();
		ChangeState(currentState);
		RefreshQuantityLabel();
		// The lock group's label shows the item's required level.
		SetTiledItemLevel(itemBase.ItemInfo.GetRequiredLevel());
		CheckButtonState();
	}

	/// <summary>
	/// Writes to the first UILabel in the lock group, counting inactive labels.
	/// </summary>
	public void SetTiledItemLevel(int level)
	{
		(conditionalGroups[(int)DecorationButtonState.Lock].GetComponentsInChildren<UILabel>(true)[0]).text = "Level " + level;
	}

	public void TiledMenuItemClicked()
	{
		// Accepts clicks only in the decoration game state, with button state 0, and when no trial
		// is pending.
		if (GameManager.Instance.GameState == GameStateKeys.Decoration && currentState == 0 && isReady)
		{
			CreateTiledItem();
		}
	}

	private void CreateTiledItem()
	{
		BackgroundGenerator background = HouseManager.Instance.GetBackgroundGenerator(((TiledItem)itemBase).Type);
		// Nothing happens if no generator exists for this tile type or it already shows this item.
		if (background != null && background.tiledItem.ItemInfo.Id != itemBase.ItemInfo.Id)
		{
			isReady = false;
			panelTween.PlayReverse();
			background.SetTiledItem((TiledItem)itemBase);
			background.Regenerate(0, 0);
			background.isTrial = true;
			AddTrialItemEditMenu(background);
		}
	}

	private void RefreshQuantityLabel()
	{
		if (quantityLabel != null)
		{
			if (itemBase.ItemInfo.HasStackLimit())
			{
				// Shows owned over limit; for example, 2 owned with a limit of 5 gives "2/5".
				quantityLabel.text = HouseManager.Instance.GetItemQuantity(itemBase.ItemInfo.Name) + "/" + itemBase.ItemInfo.GetStackLimit();
			}
			else
			{
				quantityLabel.text = string.Empty;
			}
		}
	}

	private void SetButtonReady()
	{
		isReady = true;
	}

	private void Start()
	{
		Init();
		// The fallback order Normal, MaxBought, Lock must match the DecorationButtonState integers
		// used to index conditionalGroups.
		if (conditionalGroups == null || conditionalGroups.Count == 0)
		{
			conditionalGroups.Add(FindChildWithName("Normal"));
			conditionalGroups.Add(FindChildWithName("MaxBought"));
			conditionalGroups.Add(FindChildWithName("Lock"));
		}

		// Requires a DecorationPanelController parent that carries a TweenPosition; its finish
		// event re-enables clicks.
		panelTween = gameObject.GetComponentInParent<DecorationPanelController>().gameObject.GetComponent<TweenPosition>();
		EventDelegate callback = new EventDelegate(SetButtonReady);
		EventDelegate.Add(panelTween.onFinished, callback);
		ResetInformation();
	}

	public void CancelSubscription()
	{
		if (InventoryManager.IsManagerActive())
        	InventoryManager.Instance.RemoveDelegate(this);

        if (LevelManager.IsManagerActive())
        	LevelManager.Instance.RemoveDelegate(this);

        if (StorageManager.IsManagerActive())
        	StorageManager.Instance.RemoveDelegate(this);
        
        if (HouseManager.IsManagerActive())
        	HouseManager.Instance.RemoveDelegate((IOwnedDecorationSubscriber)this);
	}

	public void InventoryRefreshed(CurrencyTypes currencyType, int oldValue, int newValue)
	{
		CheckButtonState();
	}

	public void Subscribe()
	{
        InventoryManager.Instance.AddDelegate(this);
        LevelManager.Instance.AddDelegate(this);
        StorageManager.Instance.AddDelegate(this);
        HouseManager.Instance.AddDelegate((IOwnedDecorationSubscriber)this);
	}

	public void LevelRefreshed(string prefName, int oldValue, int newValue)
	{
		// Only the "Level" preference affects the requirement check.
		if (prefName == "Level")
		{
			CheckButtonState();
		}
	}

	public void OwnedDecorationRefreshed(int decorationId, int generatedId, bool isBought)
	{
		// Only callbacks for this button's item id refresh it.
		if (itemBase.ItemInfo.Id == decorationId)
		{
			RefreshQuantityLabel();
			CheckButtonState();
		}
	}

	public override void ChangeState(int state)
	{
		base.ChangeState(state);
		SetThumbnailState((DecorationButtonState)state);
	}

	private void SetThumbnailState(DecorationButtonState state)
	{
		switch (state)
		{
			case DecorationButtonState.Lock:
				// The lock state also resets the image's scale and rotation.
				itemMask.gameObject.SetActive(true);
				itemImage.transform.localScale = Vector3.one;
				itemImage.transform.localEulerAngles = Vector3.zero;
				break;
			case DecorationButtonState.MaxBought:
				itemMask.gameObject.SetActive(true);
				break;
			case DecorationButtonState.Normal:
				itemImage.gameObject.SetActive(true);
				itemMask.gameObject.SetActive(false);
				break;
			default:
				break;
		}
	}

	protected override void SetMenuItemSprite(Action<UIAtlas, com.calnero.xml.SpritePath> callback = null)
	{
		// The mask has no atlas until the thumbnail loads, then gets the same atlas and sprite as
		// the thumbnail before the caller's callback runs.
		itemMask.atlas = null;
		base.SetMenuItemSprite((atlas, thumbnail) =>
		{
			itemMask.atlas = atlas;
			itemMask.spriteName = thumbnail.SpriteName;
			if (callback != null)
			{
				callback(atlas, thumbnail);
			}
		});
	}
}
