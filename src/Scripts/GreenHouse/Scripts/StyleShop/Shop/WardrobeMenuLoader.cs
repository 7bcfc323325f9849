/*
 * Fills one wardrobe category panel with item buttons and keeps them in step with the character.
 * The item list holds the wardrobe entries whose Type matches itemType. CheckFilter further
 * accepts only menu-visible items whose subtype matches the field chosen by itemType (dType,
 * csType or bpType). Start builds the menu the first time; later enables rebuild it. Disabling
 * returns the buttons to the pool and clears both lists, so the next enable starts from empty
 * lists.
 */
using UnityEngine;
using FluxCore;
using System.Collections.Generic;
public class WardrobeMenuLoader : MenuLoaderBase, IMenuLoader
{
    public WardrobeButtonUI selectedButton;

    private UITable childTable;
    /// <summary>
    /// Stays false until the first Start, so the first OnEnable, which runs before Start, does not
    /// build the menu a second time.
    /// </summary>
    private bool isInitialized = false;

    #region DressUp-Specific
    public CustomizableItemType itemType;
    public string animationName;

    public BodyPartType bpType;
    public DressType dType;
    public CustomizableItemSetType csType;

    private DressUpCameraController cameraController;
    public DressUpCameraController CameraController
    {
        get
        {
            if (cameraController == null)
                cameraController = FindObjectOfType<DressUpCameraController>();

            return cameraController;
        }
    }

    private MultiColorMenuLoader multiColorMenuLoader;
    public MultiColorMenuLoader MultiColorMenuLoader
    {
        get
        {
            if (multiColorMenuLoader == null)
                multiColorMenuLoader = FindObjectOfType<MultiColorMenuLoader>();

            return multiColorMenuLoader;
        }
    }

    #endregion

    /// <summary>
    /// Buttons made by CreateMenuItem; each is pooled and the list emptied in OnDisable.
    /// </summary>
    private readonly List<WardrobeButtonUI> menuItems = new List<WardrobeButtonUI>();

    // Start is called once before Update
    protected override void Start()
    {
        if (!isInitialized)
        {
            Init();
            RefreshMenu();
        }

        isInitialized = true;
    }

    #region IMenuLoader implementation

    public override bool CheckFilter(ItemBase item)
    {
        // Items with no wardrobe element are rejected.
        WardrobeElement wElement = ManagerBase<WardrobeManager>.Instance.wardrobe.GetWardrobeElement(item as CustomizableItem);

        if(CheckItemType(wElement))
        {
            return true;
        }

        return false;
    }

    private bool CheckItemType (WardrobeElement wElement)
    {
        if (wElement == null)
            return false;
        
        return CheckItemType(wElement.CustomizableItem);
    }

    private bool CheckItemType(CustomizableItem cItem)
    {
        bool isCorrectType = false;

        // The item must exist and have ShowInMenu set. Then only the subtype field matching
        // itemType is tested; for example, itemType Dress tests dType and ignores bpType and
        // csType.
        if(cItem != null && cItem.ItemInfo.ShowInMenu)
        {
            // 1.) Check item type and then check for item's subcategory!
            if (itemType == CustomizableItemType.Dress && cItem.IsTypeOf(dType))
            {
                isCorrectType = true;
            }
            else if (itemType == CustomizableItemType.CustomizableItemSet && cItem.IsTypeOf(csType))
            {
                isCorrectType = true;
            }
            else if (itemType == CustomizableItemType.BodyPart && cItem.IsTypeOf(bpType))
            {
                isCorrectType = true;
            }
        }

        return isCorrectType;
    }

    public override GameObject CreateMenuItem(ItemBase item, Transform parent, bool usePool = false)
    {
        GameObject menuItem = base.CreateMenuItem(item, parent, usePool);

        if (menuItem != null)
        {
            // Uses the WardrobeButtonUI already on the object, or gets one from
            // MenuPrefabs.WardrobeButton.
            WardrobeButtonUI wardrobeButtonUI = menuItem.GetComponent<WardrobeButtonUI>() ?? MenuPrefabs.WardrobeButton(menuItem);
            wardrobeButtonUI.itemBase = item;
            wardrobeButtonUI.animName = animationName;

            // An item already on the character goes through the full select path before
            // ResetInformation sets the final state. That path also calls the wardrobe manager and
            // plays the wear sound and the category animation.
            if (ManagerBase<CharacterManager>.Instance.charConfigController.DoesCustomizableItemOnCharacter(item as CustomizableItem))
            {
                wardrobeButtonUI.WardrobeItemSelected();
            }

            wardrobeButtonUI.ResetInformation();
            menuItems.Add(wardrobeButtonUI);
        }

        return menuItem;
    }

    #endregion

    #region LIFETIME
    void OnDisable()
    {
        #region PAFX :: USER DRESSUP EXIT
        foreach (var wardrobeButtonUI in menuItems)
        {
            wardrobeButtonUI.PrepareForPool(true);
        }

        menuItems.Clear();
        // Clearing itemList lets InitializeItemList rebuild it on the next enable, since that
        // method returns early while the list has entries.
        itemList.Clear();
        #endregion
    }

    void OnEnable()
    {
        LogManager.Instance.logAction(2206010, 0, null, null, 0, string.Empty);
        if (isInitialized)
        {
            InitializeLoader();
            RefreshMenu();
        }
    }
    #endregion

    #region CREATION
    public override void InitializeItemList()
    {
        if (itemList.Count > 0)
            return;

        // Data
        menuItemPrefabPath = "Prefabs/Menu/DressUp/WardrobeButton";
        // Keeps only elements whose Type equals itemType and takes their CustomizableItem.
        itemList = ManagerBase<WardrobeManager>.Instance.wardrobe.ItemList.FindAll(w => { return w.Type == itemType; }).ConvertAll<ItemBase>(c => c.CustomizableItem);
    }

    private void RefreshMenu()
    {
        if (childTable == null)
        {
            childTable = gameObject.GetComponentInChildren<UITable>();
        }

        RefreshMenuItemPositions();

        if (CameraController != null)
        {
            // The camera gets the enum name of the active subtype; for example, BodyPart with
            // BodyPartType.Skin gives "Skin".
            CameraController.CategoryChanged(GetCategoryName(itemType, dType, bpType));
        }

        MultiColorMenuLoader.ClosePanel();
        RefreshMenuItemStates();
    }

    void RefreshMenuItemStates()
    {
        foreach (WardrobeButtonUI item in menuItems)
        {
            item.RefreshItemState();
        }
    }

    /// <summary>
    /// The set name comes from the csType field rather than a parameter; any other item type gives
    /// an empty string.
    /// </summary>
    string GetCategoryName(CustomizableItemType cItemType, DressType dressType, BodyPartType bodyPartType)
    {
        string categoryName = string.Empty;

        if (cItemType == CustomizableItemType.BodyPart)
        {
            categoryName = bodyPartType.ToString();
        }
        else if (cItemType == CustomizableItemType.Dress)
        {
            categoryName = dressType.ToString();
        }
        else if (cItemType == CustomizableItemType.CustomizableItemSet)
        {
            categoryName = csType.ToString();
        }

        return categoryName;
    }

    #endregion

    public override void RefreshMenuItemPositions()
    {
        // Does nothing until RefreshMenu has looked up the table.
        if (childTable != null)
        {
            childTable.Reposition();
        }
    }
}
