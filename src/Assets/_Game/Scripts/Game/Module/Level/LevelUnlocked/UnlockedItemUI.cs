/*
 * Pooled row showing one item in an unlock list, with its thumbnail, a lock or unlock sprite and a
 * buy button enabled only when unlocked. SetUnlockedItem fills the row and returns it for
 * chaining, keeping only the item's name and type. BuyItem looks the item up again by that name in
 * the storage or wardrobe manager. Buying closes the active popup and, unless a download is
 * required, either focuses the decoration panel in the house or stores scene parameters and moves
 * to the matching shop.
 */
using System;
using UnityEngine;

public class UnlockedItemUI : BaseUI, IPoolable
{
	[HideInInspector]
	public UnlockedItemType itemType;

	public UISprite lockedIcon;

	public UISprite itemIcon;

	public bool isLocked = true;

	public bool isDownloadRequired;

	public UIButton buyButton;

	[SerializeField]
	private GameObject dividerVisual;

	[SerializeField]
	private bool dontChangeLockVisual;

	private string itemName;

	public void BuyItem()
	{
		ItemBase item = GetItem();
		ManagerBase<PopUpManager>.Instance.CloseActivePopUp();
		if (item == null)
		{
			return;
		}
		FluxCore.SingletonComponent<LogManager>.Instance.logAction(101020, item.ItemInfo.Id);
		if (!isDownloadRequired)
		{
			if (itemType == UnlockedItemType.Decoration)
			{
				// Inside the house the panel is focused directly; elsewhere the focus target goes
				// into scene parameters, cleared first so earlier entries do not mix in, before
				// the room change.
				if (ManagerBase<HouseManager>.Instance.IsInHouse())
				{
					UnityEngine.Object.FindObjectOfType<DecorationPanelFocusControl>().Focus(item);
					return;
				}
				ManagerBase<GameManager>.Instance.CleanSceneParameters();
				ManagerBase<GameManager>.Instance.AddSceneParameter("DecorationShopFocusType", typeof(DecorationPanelFocusControl));
				ManagerBase<GameManager>.Instance.AddSceneParameter("DecorationShopFocusInput", item);
				ManagerBase<HouseManager>.Instance.ChangeRoom(string.Empty, RoomType.Room, false);
			}
			else
			{
				ManagerBase<GameManager>.Instance.CleanSceneParameters();
				ManagerBase<GameManager>.Instance.AddSceneParameter("StyleShopFocusType", typeof(StyleShopMarketPanelFocusControl));
				ManagerBase<GameManager>.Instance.AddSceneParameter("StyleShopFocusInput", itemName);
				ManagerBase<GameManager>.Instance.LoadNextScene("StyleShop");
			}
		}
	}

	private ItemBase GetItem()
	{
		if (itemType == UnlockedItemType.Decoration)
		{
			return ManagerBase<StorageManager>.Instance.decorItemCollection.GetDecorationDetailsByName(itemName);
		}
		return ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(itemName);
	}

	public void SetDividerStatus(bool isActive)
	{
		if (dividerVisual != null)
		{
			dividerVisual.SetActive(isActive);
		}
	}

	public UnlockedItemUI SetUnlockedItem(ItemBase item, bool locked = true, bool isLastItem = false)
	{
		// An item of none of these three types keeps the previous itemType, which a reused pooled
		// row may still hold.
		if (item is Decoration)
		{
			itemType = UnlockedItemType.Decoration;
		}
		else if (item is Dress)
		{
			itemType = UnlockedItemType.Dress;
		}
		else if (item is BodyPart)
		{
			itemType = UnlockedItemType.BodyPart;
		}
		itemName = item.ItemInfo.Name;
		isLocked = locked;
		LoadUi(item.ItemInfo.Thumbnail);
		if (buyButton != null)
		{
			buyButton.isEnabled = !isLocked;
			buyButton.tweenTarget.SetActive(!isLocked);
		}
		if (isLocked)
		{
			if (!dontChangeLockVisual && lockedIcon != null)
			{
				lockedIcon.spriteName = "LevelUpLock";
			}
		}
		else if (!dontChangeLockVisual && lockedIcon != null)
		{
			lockedIcon.spriteName = "LevelUpUnLock";
		}
		// Only the last row in a list hides its divider.
		SetDividerStatus(!isLastItem);
		return this;
	}

	private void LoadUi(com.calnero.xml.SpritePath thumbnail)
	{
		if (itemIcon != null)
			ManagerBase<AtlasManager>.Instance.SetSprite(itemIcon, thumbnail);
	}

	private void Start()
	{
		Init();
	}

	public void PrepareForPool()
	{
		// Releases the icon's atlas before the row returns to the pool.
		ManagerBase<AtlasManager>.Instance.ReleaseAtlas(itemIcon);
	}

	public void ResetInformation()
	{
		// Toggling the object off and on runs its components' disable and enable callbacks again.
		base.gameObject.SetActive(false);
		base.gameObject.SetActive(true);
	}
}
