/*
 * Base loader that turns itemList into menu entries under a container. Start calls Init, which
 * runs InitializeLoader. Subclasses fill itemList in InitializeItemList, and CheckFilter picks
 * which items appear. A coroutine then creates one entry per item from menuItemPrefabPath, passes
 * each to OnMenuItemCreate, and finishes with RefreshMenuItemPositions. IsAllItemsLoaded is false
 * while that runs.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using FluxCore;
using UnityEngine;
using Object = UnityEngine.Object;

#endregion

public class MenuLoaderBase : BaseUI, IMenuLoader
{
	public List<Filter> filters = new List<Filter>();

	public List<ItemBase> itemList = new List<ItemBase>();

	protected string menuItemPrefabPath;

	#region Implementation of IMenuLoader

	public bool IsAllItemsLoaded { get; protected set; }

	/// <summary>
	///   Always override this method. Filter MenuItems.
	/// </summary>
	/// <param name="item">MenuItem</param>
	/// <returns>Display the menu item?</returns>
	public virtual bool CheckFilter(ItemBase item)
	{
		return true;
	}

	/// <summary>
	///   This function creates a menu item related with given itemBase. And adds it into "MenuItemParent" object
	/// </summary>
	/// <param name="item">Item that will be created.</param>
	public virtual GameObject CreateMenuItem(ItemBase item, Transform parent, bool usePool = false)
	{
		if (item == null)
		{
			SingletonComponent<LogManager>.Instance.logError("item cannot be null");
			return null;
		}
		if (parent == null)
		{
			SingletonComponent<LogManager>.Instance.logError("parent cannot be null");
			return null;
		}

		GameObject createdItemGameObject;
		if (usePool)
		{
			// The pool is tried first. If Spawn gives null, a fresh child of this object is added
			// instead, and either one is reparented under parent.
			createdItemGameObject = ObjectPool.Spawn(Resources.Load<GameObject>(menuItemPrefabPath)) ?? gameObject.AddChild(menuItemPrefabPath);
			Util.SetUiParent(createdItemGameObject, parent.gameObject);
		}
		else
		{
			createdItemGameObject = gameObject.AddChild(menuItemPrefabPath);
			createdItemGameObject.transform.parent = parent;
		}

		// Every entry gets a UIDragScrollView so that dragging on it scrolls the enclosing scroll
		// view.
		NGUITools.AddMissingComponent<UIDragScrollView>(createdItemGameObject);

		// For example, an item of type X with Id 12 is named "MenuItemX_12".
		createdItemGameObject.name = "MenuItem" + item.ItemInfo.Type + "_" + item.ItemInfo.Id;
		return createdItemGameObject;
	}

	public List<ItemBase> GetFilteredItemList()
	{
		var filteredItemList = new List<ItemBase>();
		foreach (var item in itemList)
		{
			var checkResult = CheckFilter(item);
			if (checkResult)
			{
				filteredItemList.Add(item);
			}
		}
		// Mapping with the identity returns a second list holding the same items.
		return filteredItemList.ConvertAll(f => f);
	}

	public virtual GameObject GetMenuItemParentGameObject()
	{
		// Entries go under the first UIWidgetContainer found on this object or its children.
		return ((UIWidgetContainer) GetComponentInChildren(typeof (UIWidgetContainer))).gameObject;
	}

	public virtual void InitializeItemList()
	{
	}

	public virtual void OnMenuItemCreate(GameObject aMenuItem)
	{
	}

	public virtual void RefreshMenuItemPositions()
	{
	}

	protected virtual IEnumerator CreateItems(List<ItemBase> toCreateItemList, GameObject parentGameObject)
	{
		IsAllItemsLoaded = false;
		var lastCreatedItem = -1;
		foreach (var item in toCreateItemList)
		{
			try
			{
				OnMenuItemCreate(CreateMenuItem(item, parentGameObject.transform));
				// lastCreatedItem holds the Id of the last item that succeeded. So a failure's log
				// names the item before it, or -1 when the first item fails.
				lastCreatedItem = item.ItemInfo.Id;
			}
			catch (Exception)
			{
				// A failure is only logged, and the loop moves on to the next item.
				SingletonComponent<LogManager>.Instance.logError(
					FluxUtils.stringArrayToString("MenuItem creation failed --> ", lastCreatedItem), LogPriority.High);
			}
		}
		RefreshMenuItemPositions();
		// IsAllItemsLoaded becomes true one frame after the positions are refreshed, not in the
		// same frame.
		yield return null;
		IsAllItemsLoaded = true;
	}

	#endregion

	#region Overrides of NguiComponentBase

	protected override void Init()
	{
		base.Init();
		InitializeLoader();
	}

	#endregion

	protected void InitializeLoader()
	{
		InitializeItemList();

		// The path is checked after InitializeItemList so a subclass can set it there. Without a
		// path, no entries are created.
		if (menuItemPrefabPath == null)
		{
			SingletonComponent<LogManager>.Instance.logError("PrefabPath is null", LogPriority.High);
			return;
		}

		var filteredItemList = GetFilteredItemList();
		var itemListParentGameObject = GetMenuItemParentGameObject();
		StartCoroutine(CreateItems(filteredItemList, itemListParentGameObject));
	}

	#region Messages

	protected virtual void Start()
	{
		Init();
	}

	#endregion
}
