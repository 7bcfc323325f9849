/*
 * Shared base for the style shop focus controls. It opens the shop or wardrobe tab and activates
 * the sub-tab whose category matches a name. It then scrolls that sub-tab's item table to a named
 * item and marks the item with a frame. Derived routines select a sub-category first and pass the
 * returned tab object to FocusOnItem.
 */
using System;
using FluxCore;
using UnityEngine;

public abstract class StyleShopPanelFocusBase : FocusUIBase{
	[SerializeField]
	protected TabButton shopTabButton;

	[SerializeField]
	protected TabButton wardrobeTabButton;

	private DressUpTabLoader dressUpTabLoader;

	private WardrobeTabLoader wardrobeTabLoader;

	/// <summary>
	/// Found among children on first access and cached; a null result is searched for again on the
	/// next access.
	/// </summary>
	protected DressUpTabLoader DressUpTabLoader
	{
		get
		{
			if (dressUpTabLoader == null)
			{
				dressUpTabLoader = GetComponentInChildren<DressUpTabLoader>();
			}
			return dressUpTabLoader;
		}
	}

	protected WardrobeTabLoader WardrobeTabLoader
	{
		get
		{
			if (wardrobeTabLoader == null)
			{
				wardrobeTabLoader = GetComponentInChildren<WardrobeTabLoader>();
			}
			return wardrobeTabLoader;
		}
	}

	public void SelectShopCategory()
	{
		if (!shopTabButton.IsTabButtonSelected)
		{
			shopTabButton.ActivateTab();
		}
	}

	public GameObject SelectShopSubCategory(string subCategoryName)
	{
		// Expects subCategoryName to match a tab button's category; FindDressUpTabButton returns
		// null otherwise.
		SelectShopCategory();
		DressUpTabButtonUI dressUpTabButtonUI = FindDressUpTabButton(DressUpTabLoader.tabsGrid, subCategoryName);
		dressUpTabButtonUI.TabButtonClicked();
		dressUpTabButtonUI.GetComponent<TabButton>().ActivateTab();
		return dressUpTabButtonUI.gameObject;
	}

	public void SelectWardrobeCategory()
	{
		if (!wardrobeTabButton.IsTabButtonSelected)
		{
			wardrobeTabButton.ActivateTab();
		}
	}

	public GameObject SelectWardrobeSubCategory(string subCategoryName)
	{
		SelectWardrobeCategory();
		DressUpTabButtonUI dressUpTabButtonUI = FindDressUpTabButton(WardrobeTabLoader.tabsGrid, subCategoryName);
		dressUpTabButtonUI.TabButtonClicked();
		dressUpTabButtonUI.GetComponent<TabButton>().ActivateTab();
		return dressUpTabButtonUI.gameObject;
	}

	protected static DressUpTabButtonUI FindDressUpTabButton(GameObject rootGameObject, string categoryName)
	{
		// Includes inactive children, so buttons on hidden tabs are found too; the first exact
		// match wins.
		DressUpTabButtonUI[] tabButtons = rootGameObject.GetComponentsInChildren<DressUpTabButtonUI>(true);
		foreach (DressUpTabButtonUI dressUpTabButtonUI in tabButtons)
		{
			if (dressUpTabButtonUI.category == categoryName)
			{
				return dressUpTabButtonUI;
			}
		}
		SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString("Couldn't find ", categoryName, " in ", rootGameObject.name), LogPriority.Medium);
		return null;
	}

	protected void FocusOnItem(GameObject selectedTab, string itemName)
	{
		int itemIndex = 0;
		MenuItemBaseUI[] menuItems = selectedTab.GetComponent<TabButton>().tabPanel.GetComponentsInChildren<MenuItemBaseUI>();
		foreach (MenuItemBaseUI menuItemBaseUI in menuItems)
		{
			if (menuItemBaseUI.itemBase.ItemInfo.Name == itemName)
			{
				int columns = selectedTab.GetComponent<TabButton>().tabPanel.GetComponentInChildren<UITable>().columns;
				// itemIndex counts items in child order up to the match; with 3 columns, index 7
				// falls in row 2 (7 / 3, integer division).
				int row = itemIndex / columns;
				// Row height is the item sprite's height plus the table's vertical padding: 200 +
				// 10 gives 210, so row 2 lies 420 units down.
				int rowHeight = menuItemBaseUI.GetComponentInChildren<UISprite>().height + (int)selectedTab.GetComponent<TabButton>().tabPanel.GetComponentInChildren<UITable>().padding.y;
				UIPanel scrollPanel = selectedTab.GetComponent<TabButton>().tabPanel.GetComponentInChildren<UIPanel>();
				float clipStart = scrollPanel.transform.localPosition.y + scrollPanel.clipOffset.y;
				float y = scrollPanel.transform.localPosition.y;
				// clipStart - y equals the old clipOffset.y, so the clip offset drops by exactly
				// as much as the panel rises, for example by 420 each. This keeps the clip area
				// fixed on screen while the content scrolls to the row.
				scrollPanel.transform.localPosition = new Vector3(scrollPanel.transform.localPosition.x, (float)(rowHeight * row) + y, 0f);
				scrollPanel.clipOffset = new Vector2(0f, (float)(rowHeight * row * -1) + clipStart - y);
				Transform tableTransform = selectedTab.GetComponent<TabButton>().tabPanel.GetComponentInChildren<UITable>().transform;
				Transform itemTransform = menuItemBaseUI.transform;
				// Parenting the frame under the table makes it scroll with the content; break
				// stops at the first item whose name matches.
				PointTowardsUIFactory.CreateBasicFrame(itemTransform, new com.calnero.xml.SpritePath("MainUI", "9Slice/ShowMeFrame"), new Vector2(455f, 440f), 5f, Vector2.zero).BeChildOf<PointTowardsUIBase>(tableTransform);
				break;
			}
			itemIndex++;
		}
	}

	protected string GetCustomizableItemCategory(CustomizableItem cItem)
	{
		string result = null;
		// Only body parts, sets and dresses map to a category, taken from their Type enum name;
		// any other type yields null.
		switch (cItem.ItemType)
		{
		case CustomizableItemType.BodyPart:
			result = (cItem as BodyPart).Type.ToString();
			break;
		case CustomizableItemType.CustomizableItemSet:
			result = (cItem as CustomizableItemSet).Type.ToString();
			break;
		case CustomizableItemType.Dress:
			result = (cItem as Dress).Type.ToString();
			break;
		}
		return result;
	}
}
