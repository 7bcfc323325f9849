/*
 * Fills one dress-up panel with buttons for customizable items and keeps their states and layout
 * in step with the character. InitializeItemList gathers candidates from the wardrobe collections
 * once, CheckFilter narrows them by this loader's filters and ownership, and CreateMenuItem wraps
 * each accepted item in a DressUpButtonUI tracked in menuItems. Each time the panel is shown,
 * RefreshMenu passes the category to the dress-up camera, refreshes every button against the worn
 * parts and repositions the table. Disabling returns the buttons to the pool and empties the list.
 */
using System.Collections.Generic;

using FluxCore;
using UnityEngine;


public class DressUpMenuLoader : MenuLoaderBase, IMenuLoader
{
    /// <summary>
    /// Set after the first Start. Unity calls OnEnable before Start, so on the first enable
    /// OnEnable does nothing and Start performs the first Init and refresh itself.
    /// </summary>
    private bool isInitialized;
    private DressUpCameraController cameraController;
    private UITable childTable;
    /// <summary>
    /// Holds the buttons created since the last enable; OnDisable pools and clears them, so the
    /// list matches what the visible panel shows.
    /// </summary>
    private readonly List<DressUpButtonUI> menuItems = new List<DressUpButtonUI>();

    public BodyPartType bpType;
    /// <summary>
    /// When true, InitializeItemList merges body parts, dresses and item sets instead of reading
    /// the single collection chosen by itemType.
    /// </summary>
    public bool isExclusive;
    public bool isFirstTime;
    /// <summary>
    /// When false, CheckFilter hides items the player already owns in the wardrobe.
    /// </summary>
    public bool showWardrobeItems;

    public CustomizableItemSetType csType;
    public CustomizableItemType itemType;
    public DressType dType;

    public string animationName;

    private MultiColorMenuLoader multiColorMenuLoader;
    /// <summary>
    /// This and CameraController are found in the scene on first use and then cached; if none is
    /// found, the search repeats on the next access.
    /// </summary>
    public MultiColorMenuLoader MultiColorMenuLoader
    {
        get
        {
            if (multiColorMenuLoader == null)
            {
                multiColorMenuLoader = FindObjectOfType<MultiColorMenuLoader>();
            }

            return multiColorMenuLoader;
        }
    }

    public DressUpCameraController CameraController
    {
        get
        {
            if (cameraController == null)
            {
                cameraController = FindObjectOfType<DressUpCameraController>();
            }

            return cameraController;
        }
    }

    /// <summary>
    /// With no list given, the worn set is built from the active character config: every part name,
    /// plus the skin part when one exists. Each button then compares itself against that list.
    /// </summary>
    public void RefreshMenuItemStates(List<string> cItemList = null)
    {
        if (cItemList == null)
        {
            CharacterConfig currentCharacterConfig = ManagerBase<CharacterManager>.Instance.GetCurrentActiveConfig();
            cItemList = currentCharacterConfig.partList.ConvertAll(p => p.PartName);
            if (currentCharacterConfig.skinCharPart != null)
            {
                cItemList.Add(currentCharacterConfig.skinCharPart.PartName);
            }
        }

        if (menuItems != null)
        {
            foreach (var menuItem in menuItems)
            {
                menuItem.RefreshState(cItemList);
            }
        }
    }

    protected override void Start()
    {
        if (!isInitialized)
        {
            Init();
            RefreshMenu();
        }

        isInitialized = true;
    }

    /// <summary>
    /// Matches when any filter value on the item equals any filter value on this loader. Only
    /// values are compared, so a "Featured" category filter matches an item carrying "Featured".
    /// </summary>
    private bool CheckItemType(CustomizableItem cItem)
    {
        foreach (var cItemFilter in cItem.Filters)
        {
            foreach (var filter in filters)
            {
                if (cItemFilter.Value == filter.Value)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the enum name of whichever of bpType, dType or csType belongs to the given item
    /// type, or an empty string for any other type.
    /// </summary>
    private string GetCategoryName(CustomizableItemType cItemType)
    {
        string categoryName = string.Empty;
        if (cItemType == CustomizableItemType.BodyPart)
        {
            categoryName = bpType.ToString();
        }
        else if (cItemType == CustomizableItemType.Dress)
        {
            categoryName = dType.ToString();
        }
        else if (cItemType == CustomizableItemType.CustomizableItemSet)
        {
            categoryName = csType.ToString();
        }

        return categoryName;
    }

    private void OnDisable()
    {
        foreach (var menuItemUi in menuItems)
        {
            menuItemUi.PrepareForPool(true);
        }

        menuItems.Clear();
    }

    private void OnEnable()
    {
        SingletonComponent<LogManager>.Instance.logAction(2206020);

        if (isInitialized)
        {
            InitializeLoader();
            RefreshMenu();
        }
    }

    /// <summary>
    /// childTable is found lazily among the children. The multi-colour panel is closed except in
    /// the first-time flow, and states are refreshed before the table is repositioned.
    /// </summary>
    private void RefreshMenu()
    {
        if (childTable == null)
        {
            childTable = gameObject.GetComponentInChildren<UITable>();
        }

        if (CameraController != null)
        {
            CameraController.CategoryChanged(GetCategoryName(itemType));
        }

        if (!isFirstTime)
        {
            MultiColorMenuLoader.ClosePanel();
        }

        RefreshMenuItemStates();
        RefreshMenuItemPositions();
    }

    /// <summary>
    /// An item passes when it matches a filter and, unless showWardrobeItems is set, the player
    /// does not own it. showAllItems holds whether the item is owned, and an owned item is
    /// rejected.
    /// </summary>
    public override bool CheckFilter(ItemBase item)
    {
        if (item == null)
        {
            return false;
        }

        var showAllItems = false;
        if (!showWardrobeItems)
        {
            showAllItems = ManagerBase<WardrobeManager>.Instance
                .DoesPlayerHaveWardrobeElement(((CustomizableItem)item).ItemType, item.ItemInfo.Id);
        }

        return CheckItemType(item as CustomizableItem) && !showAllItems;
    }

    /// <summary>
    /// The base is always asked for a pooled object, whatever usePool the caller passes. The button
    /// component is reused if present or added, then given the item and animation, and recorded for
    /// later refresh and pooling.
    /// </summary>
    public override GameObject CreateMenuItem(ItemBase item, Transform parent, bool usePool = false)
    {
        var itemGo = base.CreateMenuItem(item, parent, true);
        if (itemGo != null)
        {
            var itemGoUi = itemGo.GetComponent<DressUpButtonUI>() ?? MenuPrefabs.DressUpButton(itemGo, isFirstTime);
            itemGoUi.itemBase = item;
            itemGoUi.animName = animationName;
            itemGoUi.ResetInformation();
            menuItems.Add(itemGoUi);
        }

        return itemGo;
    }

    /// <summary>
    /// The lookup runs once, because a non-empty itemList is kept as is. A ShowAllMenuItems
    /// preference of 1 lifts the ShowInMenu check, and in the first-time flow only items marked
    /// ShowInAvatarCreation pass.
    /// </summary>
    public override void InitializeItemList()
    {
        if (itemList.Count > 0)
        {
            return;
        }

        if (isFirstTime)
        {
            menuItemPrefabPath = "Prefabs/Menu/DressUp/DressUpButton_FirstTime";
        }
        else
        {
            menuItemPrefabPath = "Prefabs/Menu/DressUp/DressUpButton";
        }

        var showAllMenuItems = PlayerPrefs.GetInt("ShowAllMenuItems") == 1;
        // The exclusive branch appends all three collections, and only the body parts get the
        // avatar-creation check here.
        if (isExclusive)
        {
            itemList.AddRange(ManagerBase<WardrobeManager>.Instance.bodyPartCollection.BodyPartList.FindAll(ci => (showAllMenuItems || ci.ItemInfo.ShowInMenu) && (!isFirstTime || ci.ShowInAvatarCreation)).ConvertAll(c => (ItemBase)c));
            itemList.AddRange(ManagerBase<WardrobeManager>.Instance.dressCollection.DressList.FindAll(ci => showAllMenuItems || ci.ItemInfo.ShowInMenu).ConvertAll(c => (ItemBase)c));
            itemList.AddRange(ManagerBase<WardrobeManager>.Instance.customizableItemSetCollection.CustomizableItemSetList.FindAll(ci => showAllMenuItems || ci.ItemInfo.ShowInMenu).ConvertAll(c => (ItemBase)c));
        }
        else if (itemType == CustomizableItemType.BodyPart)
        {
            itemList = ManagerBase<WardrobeManager>.Instance.bodyPartCollection.BodyPartList.FindAll(ci => (showAllMenuItems || ci.ItemInfo.ShowInMenu) && (!isFirstTime || ci.ShowInAvatarCreation)).ConvertAll(c => (ItemBase)c);
        }
        else if (itemType == CustomizableItemType.Dress)
        {
            itemList = ManagerBase<WardrobeManager>.Instance.dressCollection.DressList.FindAll(ci => (showAllMenuItems || ci.ItemInfo.ShowInMenu) && (!isFirstTime || ci.ShowInAvatarCreation)).ConvertAll(c => (ItemBase)c);
        }
        else if (itemType == CustomizableItemType.CustomizableItemSet)
        {
            itemList = ManagerBase<WardrobeManager>.Instance.customizableItemSetCollection.CustomizableItemSetList.FindAll(ci => (showAllMenuItems || ci.ItemInfo.ShowInMenu) && (!isFirstTime || ci.ShowInAvatarCreation)).ConvertAll(c => (ItemBase)c);
        }
    }

    public override void RefreshMenuItemPositions()
    {
        if (childTable != null)
        {
            childTable.Reposition();
        }
    }
}
