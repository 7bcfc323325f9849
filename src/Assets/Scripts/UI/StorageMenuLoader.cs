/*
 * Builds one storage panel's list of item buttons from the storage manager's elements, then keeps
 * that list in step through the add, remove and repair subscriber callbacks. Elements that share
 * an item id, broken state and DIY-complete state are grouped onto a single StorageButtonUI, and
 * its quantity label shows the size of the group. When categoryTags still has entries after "All"
 * is cleared, only elements whose room-name filters or derived tile category share a tag are
 * shown. Start reads the active room type, decides on category checking, loads the menu and
 * attaches the empty-storage indicator. Every layout change goes through ReArrangeStorageMenu,
 * which defers the rebuild to the end of the frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FluxCore;

public class StorageMenuLoader : BaseUI, IStorageSubscriber, ISubscriber
{
	/// <summary>
	/// Backing field for the lazy property below; new buttons are created under this component's
	/// object.
	/// </summary>
	private InactiveGameObjectStorage _inactiveGameObjectStorage;

	/// <summary>
	/// Set only in Start, when categoryTags is non-empty after "All" is removed; while false, every
	/// element passes the filter.
	/// </summary>
	private bool CheckCategories;

	//How many item we have on UI.
	private int storageSize;

	//These are the categories to be shown on Storage UI
	public List<string> categoryTags = new List<string>();

	//Currently active rooms Type (Room, Garden etc).
	private RoomType activeRoomType = RoomType.Room;

	/// <summary>
	/// Looks up the InactiveGameObjectStorage among the children on first access and caches it for
	/// every later button creation.
	/// </summary>
	private InactiveGameObjectStorage InactiveGameObjectStorage
	{
		get
		{
			if (_inactiveGameObjectStorage == null)
			{
				_inactiveGameObjectStorage = GetComponentInChildren<InactiveGameObjectStorage>();
			}
			return _inactiveGameObjectStorage;
		}
	}

	/// <summary>
	/// Adds sElement to a matching group button or creates a new button. index only feeds the name,
	/// so index 0 gives "StorageItem1". LoadMenu passes refreshMenu false and relays out once at
	/// the end, while StorageElementAdded passes true.
	/// </summary>
	private void CreateStorageMenuItem(StorageElement sElement, int index, bool refreshMenu = false)
	{
		//Finding existing item button. We just want one button that uses same item
		GameObject child = FindChild(sElement.ItemId, sElement.IsBroken(), sElement.IsDiyComplete);

		if (child != null)
		{
			//Just add this item to the existing item
			child.GetComponent<StorageButtonUI>().storageElements.Add(sElement);
			// Updates the quantity label to the new group size; no new button is created, so
			// storageSize is unchanged.
			RefreshStorageMenuItem(child);
		}
		else
		{
			#region Temporary Sprite Fix
			// The new button is parented under the inactive-storage object.
			GameObject storageMenuItem = MenuPrefabs.StorageButton(InactiveGameObjectStorage.gameObject);

			GameObject img = storageMenuItem.transform.FindChild("Item").FindChild("ItemImage").gameObject;
			AtlasManager.Instance.SetSprite(img.GetComponent<UISprite>(), sElement.Item.ItemInfo.Thumbnail);
			#endregion

			StorageButtonUI storeItemUI = storageMenuItem.GetComponent<StorageButtonUI>();
			storageMenuItem.name = "StorageItem" + (index + 1);
			storageMenuItem.AddComponent<UIDragScrollView>();
			//Add storage element to list
			storeItemUI.storageElements.Add(sElement);
			storeItemUI.activeRoomType = activeRoomType;
			storeItemUI.RefreshUI();
			// storageSize counts distinct buttons rather than elements, so it grows only here.
			// Callers pass it as the next index.
			storageSize++;
		}
		if (refreshMenu)
		{
			ReArrangeStorageMenu();
		}
	}

	//Searches duplicate items
	private GameObject FindChild(int itemId, bool isBroken, bool isDoItYourselfComplete)
	{
		GameObject m_child = null;
		// The true argument includes inactive children. Each group is matched on its first
		// element, because every element added to a group shares the same id, broken and DIY
		// state. The first match wins.
		StorageButtonUI[] foundChildren = gameObject.GetComponentsInChildren<StorageButtonUI>(true);
		foreach (var child in foundChildren)
		{
			if (child.storageElements[0].ItemId == itemId)
			{
				if (child.storageElements[0].IsBroken() == isBroken && child.storageElements[0].IsDiyComplete == isDoItYourselfComplete)
				{
					m_child = child.gameObject;
					break;
				}
			}
		}
		return m_child;
	}

	// This is temporary fix, floor tiles and walllpapers will be added to filters when StoreBackground code will replaced
	private Filter GetTemporaryCategoryFilter(StorageElement sElement)
	{
		Filter filter = null;
		// Returns null for items that are not tiled. For tiled items it returns a CategoryName
		// filter valued "Floor Tile" or "Wallpaper". Any other TiledItemType leaves Value unset.
		if (sElement.Item.ItemInfo.Type == GeneralItemType.TiledItem)
		{
			filter = new Filter();
			filter.Type = FilterType.CategoryName;
			TiledItem tiledItem = sElement.Item as TiledItem;

			if (tiledItem.Type == TiledItemType.FloorTile)
			{
				filter.Value = "Floor Tile";
			}

			if (tiledItem.Type == TiledItemType.WallPaper)
			{
				filter.Value = "Wallpaper";
			}
		}
		return filter;
	}

	private void LoadMenu()
	{

		Storage storage = StorageManager.Instance.storage;

		// The counter is reset before a full load so button names restart at "StorageItem1".
		storageSize = 0;

		int styElementCount = storage.StorageElements.Count;

		for (int index = 0; index < styElementCount; index++)
		{
			//Filtering Room filters and others
			List<Filter> roomFilters = storage.StorageElements[index].Item.Filters.FindAll(f => f.Type == FilterType.RoomName);

			//Get Temp Tiles and Wallpapers filters
			Filter t = GetTemporaryCategoryFilter(storage.StorageElements[index]);
			if (t != null)
			{
				roomFilters.Add(t);
			}

			//Creating items. These are either default categories that come from inspector or custom categories to be filtered
			if (!CheckCategories || (CheckCategories && Util.CheckListHasSameElement(categoryTags, roomFilters.GetValues())))
			{
				// The element passes if category checking is off or any tag appears among its
				// filter values. For example, tags {"Garden"} against values {"Garden","Kitchen"}
				// passes. Room-name filters plus the derived tile category are the only values
				// compared.
				CreateStorageMenuItem(storage.StorageElements[index], storageSize, false);
			}
		}
		// A single layout pass covers every button created in the loop.
		ReArrangeStorageMenu();
	}

	private void OnEnable()
	{
		// ReArrangeStorageMenu does nothing while the object is inactive, so changes made while
		// the panel was hidden are laid out here when it is shown.
		ReArrangeStorageMenu();
	}

	private void ReArrangeStorageMenu()
	{
		// StartCoroutine needs an active, enabled behaviour, so the request is dropped rather than
		// queued while inactive.
		if (isActiveAndEnabled)
		{
			StartCoroutine(RebuildDynamicDisplayer(delegate
			{
				this.gameObject.RepositionChildGrids();
				StorageButtonUI[] items = this.gameObject.GetComponentsInChildren<StorageButtonUI>(true);
				// With four or fewer buttons, the scroll view is returned to its start position.
				if (items != null && items.Length <= 4)
				{
					UIScrollView scrollview = this.gameObject.GetComponentInChildren<UIScrollView>();
					if (scrollview != null)
						scrollview.ResetPosition();
				}
			}));
		}
	}

	private IEnumerator RebuildDynamicDisplayer(System.Action callback)
	{
		// Waiting for the end of the frame lets this frame's added and destroyed buttons settle
		// before the displayer list is rebuilt and the callback repositions the grids.
		yield return new WaitForEndOfFrame();
		ScrollViewDynamicDisplayer svDisplayer = gameObject.GetComponentInChildren<ScrollViewDynamicDisplayer>();
		if (svDisplayer != null)
			svDisplayer.RebuildDisplayList();

		if (callback != null)
			callback();
	}

	//Update quantity label of an item
	private void RefreshStorageMenuItem(GameObject menuItemGO)
	{
		StorageButtonUI storeMenuItemUI = menuItemGO.GetComponent<StorageButtonUI>();
		if (storeMenuItemUI != null)
		{
			// The label is the count of grouped elements, not a stored quantity.
			storeMenuItemUI.quantityLabel.text = storeMenuItemUI.storageElements.Count.ToString();
		}
	}

	private void Start()
	{
		Init();

		RoomController currentRoom = HouseManager.Instance.activeRoomController;
		if (currentRoom != null)
		{
			// The room type is copied onto each button created afterwards.
			activeRoomType = HouseManager.Instance.roomInfoCollection.GetRoomType(currentRoom.roomName);
		}

		//No need for spefic Category, if we want all. So, we just delete it.
		if (categoryTags.Contains("All"))
		{
			// "All" means no filter. Clearing the list leaves CheckCategories false, so every
			// element is shown.
			categoryTags.Clear();
		}

		if (categoryTags.Count > 0)
		{
			CheckCategories = true;
		}

		LoadMenu();
        
      // The no-items indicator sits at a fixed local offset and tracks the panel's UIGrid
      // transform.
      GameObject emptyStorageObject = gameObject.AddChild("Prefabs/Menu/Decoration/DecorationStorageNoItems");
        
        emptyStorageObject.transform.localPosition = new Vector3( 0, 425f, 0f);
		DecorationStorageEmptyHandler emptyStorageHandler = NGUITools.AddMissingComponent<DecorationStorageEmptyHandler>(emptyStorageObject);
      emptyStorageHandler.SetToTrackRootTransform(this.GetComponentInChildren<UIGrid>().transform);
		
	}

	public void CancelSubscription()
	{
		// Unregistering is skipped when the manager is no longer active.
		if (StorageManager.IsManagerActive())
        	StorageManager.Instance.RemoveDelegate(this);
	}

	public void StorageElementAdded(StorageElement sElement)
	{
		if (sElement == null)
		{
			// A null element is logged and ignored.
			SingletonComponent<LogManager>.Instance.logError("sElement cannot be null", LogPriority.SEVERE,"StorageMenuLoader", "StorageElementAdded");
			return;
		}

		//Filtering Room filters and others
		List<Filter> roomFilters = sElement.Item.Filters.FindAll(f => f.Type == FilterType.RoomName);

		//Get Temp Tiles and Wallpapers filters
		Filter t = GetTemporaryCategoryFilter(sElement);
		if (t != null)
		{
			roomFilters.Add(t);
		}
		
		//Creating items. These are either default categories that come from inspector or custom categories to be filtered
		if (!CheckCategories || (CheckCategories && Util.CheckListHasSameElement(categoryTags, roomFilters.GetValues())))
		{
			SingletonComponent<LogManager>.Instance.log(FluxUtils.stringArrayToString(gameObject.name, "  ItemName :", sElement.Item.ItemInfo.Type.ToString()), LogPriority.SEVERE,"StorageMenuLoader", "StorageElementAdded");
			// refreshMenu is true, so the panel relays out as soon as a single element arrives.
			CreateStorageMenuItem(sElement, storageSize, true);
		}
	}

	public void StorageElementRemoved(StorageElement sElement)
	{
		if (sElement == null)
		{
			SingletonComponent<LogManager>.Instance.logError("sElement cannot be null", LogPriority.SEVERE,"StorageMenuLoader", "StorageElementRemoved");
			return;
		}

		//Filtering Room filters and others
		List<Filter> roomFilters = sElement.Item.Filters.FindAll(f => f.Type == FilterType.RoomName);

		//Get Temp Tiles and Wallpapers filters
		Filter t = GetTemporaryCategoryFilter(sElement);
		if (t != null)
		{
			roomFilters.Add(t);
		}

		if (!CheckCategories || (CheckCategories && Util.CheckListHasSameElement(categoryTags, roomFilters.GetValues())))
		{
			SingletonComponent<LogManager>.Instance.log(FluxUtils.stringArrayToString(gameObject.name, "  ItemName :", sElement.Item.ItemInfo.Name), LogPriority.SEVERE,"StorageMenuLoader", "StorageElementRemoved");

			// The same grouping key used when adding is used to locate the button holding this
			// element.
			GameObject child = FindChild(sElement.ItemId, sElement.IsBroken(), sElement.IsDiyComplete);
			if (child == null)
			{
				SingletonComponent<LogManager>.Instance.logError("GameObject is null", LogPriority.SIGNIFICANT,"StorageMenuLoader", "StorageElementRemoved");
			}
			else
			{
				child.GetComponent<StorageButtonUI>().storageElements.Remove(sElement);
				int numberOfItems = child.GetComponent<StorageButtonUI>().storageElements.Count;
				// A group that still has elements only updates its label. An emptied group loses
				// its button, lowers storageSize and triggers a relayout.
				if (numberOfItems > 0)
				{
					RefreshStorageMenuItem(child);
				}
				else
				{
					storageSize--;
					// Immediate destruction removes the button at once, so a later FindChild in
					// the same frame cannot match it.
					DestroyImmediate(child);
					ReArrangeStorageMenu();
				}
			}
		}

	}

	public void StorageElementRepaired(StorageElement sElement)
	{
		// Only triggers a relayout.
		ReArrangeStorageMenu();
	}

	public void Subscribe()
	{
        // Registers this panel for the storage add, remove and repair callbacks.
        StorageManager.Instance.AddDelegate(this);
	}
}
