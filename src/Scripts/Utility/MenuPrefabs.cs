using System;
using UnityEngine;

/// <summary>
/// The panels, tabs and rows that the menus' loaders load by their Resources path. Where the prefab is shipped they are
/// its copy; where it is not, a blank object named after the prefab, holding the script and the children that the code
/// reads (visual widgets that the code skips when missing are left out).
/// </summary>
public static class MenuPrefabs
{
    private static GameObject Load(GameObject parent, string prefabPath, out bool isBlank)
    {
        isBlank = Resources.Load<GameObject>(prefabPath) == null;
        return parent.AddChild(prefabPath);
    }

    private static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject child = NGUITools.AddChild(parent);
        child.name = name;
        return child.AddComponent<T>();
    }

    private static GameObject Group(ConditionalButtonUI button, string name)
    {
        GameObject group = Child<UIWidget>(button.gameObject, name).gameObject;
        button.conditionalGroups.Add(group);
        return group;
    }

    /// <summary>
    /// A panel of a menu (DecorationShopPanel, StoragePanel, DressUpPanel, WardrobePanel): blank, it holds a child "Grid"
    /// with the container its loader lays the rows out in (a table in two columns), and the scripts given.
    /// </summary>
    public static GameObject Panel(GameObject parent, string prefabPath, Type[] container, params Type[] scripts)
    {
        bool isBlank;
        GameObject panel = Load(parent, prefabPath, out isBlank);
        if (isBlank)
        {
            GameObject grid = NGUITools.AddChild(panel);
            grid.name = "Grid";
            foreach (Type type in container)
            {
                grid.AddComponent(type);
            }
            UITable table = grid.GetComponent<UITable>();
            if (table != null)
            {
                table.columns = 2;
            }
            foreach (Type type in scripts)
            {
                panel.AddComponent(type);
            }
        }
        return panel;
    }

    /// <summary>
    /// A tab of a menu (DecorationShopTab, DressUpTabButton, wardrobeTabButton): blank, its TabButton with the Selected
    /// and UnSelected buttons, each with its Foreground sprite (the unselected one is pressed to open the tab; the tab
    /// starts unselected), and the scripts given.
    /// </summary>
    public static GameObject Tab(GameObject parent, string prefabPath, params Type[] scripts)
    {
        bool isBlank;
        GameObject tab = Load(parent, prefabPath, out isBlank);
        if (isBlank)
        {
            TabButton tabButton = tab.AddComponent<TabButton>();
            tabButton.selectedButton = Child<UISprite>(tab, "Selected").gameObject;
            tabButton.selectedButton.SetActive(false);
            tabButton.unselectedButton = Child<UISprite>(tab, "UnSelected").gameObject;
            tabButton.unselectedButton.AddComponent<UIButton>();
            foreach (GameObject button in new[] { tabButton.selectedButton, tabButton.unselectedButton })
            {
                Child<UISprite>(button, "Foreground");
            }
            foreach (Type type in scripts)
            {
                tab.AddComponent(type);
            }
        }
        return tab;
    }

    /// <summary>
    /// A row of the decoration shop (DecorationItemButton, TiledItemButton) as its DecorationButtonUI reads it: the image
    /// with its idle and arrow effects, the mask, the need indicators' table, the arrow and the Normal, MaxBought (with its
    /// label) and Lock groups (Lock with its Quest, Level and Skill reasons).
    /// </summary>
    public static GameObject DecorationButton(string prefabPath)
    {
        GameObject row = new GameObject(prefabPath.Substring(prefabPath.LastIndexOf('/') + 1));
        row.SetActive(false);
        DecorationButtonUI button = row.AddComponent<DecorationButtonUI>();
        button.itemImage = Child<UISprite>(row, "Image");
        button.itemImage.gameObject.AddComponent<TweenScale>().tweenGroup = 5;
        button.itemImage.gameObject.AddComponent<TweenRotation>().tweenGroup = 3;
        button.itemMask = Child<UISprite>(row, "Mask");
        button.needContainer = Child<UITable>(row, "Needs");
        button.arrow = Child<TweenPosition>(row, "Arrow").gameObject;
        Group(button, "Normal");
        button.maxBoughtLabel = Child<LocalizedLabelUI>(Group(button, "MaxBought"), "Label");
        GameObject locked = Group(button, "Lock");
        foreach (string reason in new[] { "Quest", "Level", "Skill" })
        {
            Child<LocalizedLabelUI>(locked, reason);
        }
        row.SetActive(true);
        return row;
    }

    /// <summary>
    /// A room of the decoration panel's room list (DecorationMenuRoomButton): its room label, the play tween that the focus
    /// on a room plays, and its button, which selects the room (RoomSelectionButtonUI.RoomSelected).
    /// </summary>
    public static GameObject RoomButton(GameObject parent)
    {
        bool isBlank;
        GameObject row = Load(parent, "Prefabs/Menu/Decoration/DecorationMenuRoomButton", out isBlank);
        if (isBlank)
        {
            RoomSelectionButtonUI room = row.AddComponent<RoomSelectionButtonUI>();
            room.roomLabel = Child<UILabel>(row, "Label");
            row.AddComponent<UIPlayTween>();
            row.AddComponent<UIButton>().onClick.Add(new EventDelegate(room.RoomSelected));
        }
        return row;
    }

    /// <summary>The edit menu of a tile on trial (TiledItemEditMenu): its TiledItemUI with the OK and cancel buttons.</summary>
    public static GameObject TiledItemEditMenu()
    {
        bool isBlank;
        GameObject menu = Load(null, "Prefabs/Menu/Decoration/TiledItemEditMenu", out isBlank);
        if (!isBlank)
        {
            return menu;
        }
        menu.SetActive(false);
        TiledItemUI tiledItemUI = menu.AddComponent<TiledItemUI>();
        tiledItemUI.okButton = Child<UIButton>(menu, "OK");
        tiledItemUI.cancelButton = Child<UIButton>(menu, "Cancel");
        menu.SetActive(true);
        return menu;
    }

    /// <summary>The progress shown while a placed decoration is pressed (DecorationDragMenu): its DecorationDragMenuUI and bar.</summary>
    public static GameObject DecorationDragMenu()
    {
        bool isBlank;
        GameObject menu = Load(null, "Prefabs/Menu/Decoration/DecorationDragMenu", out isBlank);
        if (isBlank)
        {
            Child<UIProgressBar>(menu, "ProgressBar");
            menu.AddComponent<DecorationDragMenuUI>();
        }
        return menu;
    }

    /// <summary>A row of the storage (StorageItemButton): its StorageButtonUI with the Item/ItemImage sprite and its quantity.</summary>
    public static GameObject StorageButton(GameObject parent)
    {
        bool isBlank;
        GameObject row = Load(parent, "Prefabs/Menu/Storage/StorageItemButton", out isBlank);
        if (isBlank)
        {
            Child<UISprite>(Child<UIWidget>(row, "Item").gameObject, "ItemImage");
            row.AddComponent<StorageButtonUI>().quantityLabel = Child<UILabel>(row, "Quantity");
        }
        return row;
    }

    /// <summary>
    /// A row of the style shop (DressUpButton, DressUpButton_FirstTime) as its DressUpButtonUI reads it: the item image, the
    /// Normal (dragging the list), Tried, Sold, Locked (with its level label) and SoldEquipped groups.
    /// </summary>
    public static DressUpButtonUI DressUpButton(GameObject row, bool isFirstScene)
    {
        DressUpButtonUI button = row.AddComponent<DressUpButtonUI>();
        button.isFirstScene = isFirstScene;
        button.itemImage = Child<UISprite>(row, "Image");
        Group(button, "Normal").AddComponent<UIDragScrollView>();
        Group(button, "Tried");
        Group(button, "Sold");
        Child<UILabel>(Group(button, "Locked"), "Level");
        Group(button, "SoldEquipped");
        return button;
    }

    /// <summary>A row of the wardrobe (WardrobeButton) as its WardrobeButtonUI reads it: the item image, the Normal (dragging the list) and Tried groups.</summary>
    public static WardrobeButtonUI WardrobeButton(GameObject row)
    {
        WardrobeButtonUI button = row.AddComponent<WardrobeButtonUI>();
        button.itemImage = Child<UISprite>(row, "Image");
        Group(button, "Normal").AddComponent<UIDragScrollView>();
        Group(button, "Tried");
        return button;
    }

    /// <summary>A task of a quest's pop-up (TaskInfo): blank, its TaskUI.</summary>
    public static GameObject TaskInfo(GameObject parent)
    {
        return Row<TaskUI>(parent, "Prefabs/Menu/Quest/TaskInfo");
    }

    /// <summary>A reward of a quest's pop-up (QuestPopUpReward): blank, its QuestBookRewardUI.</summary>
    public static GameObject QuestPopUpReward(GameObject parent)
    {
        return Row<QuestBookRewardUI>(parent, "Prefabs/Menu/Quest/QuestPopUpReward");
    }

    private static GameObject Row<T>(GameObject parent, string prefabPath) where T : Component
    {
        bool isBlank;
        GameObject row = Load(parent, prefabPath, out isBlank);
        if (isBlank)
        {
            row.AddComponent<T>();
        }
        return row;
    }

    /// <summary>
    /// An item of the level-up pop-up (LevelCompleteUnlockedItem, MidLevelLockedItem) where its prefab is not shipped: its
    /// UnlockedItemUI with the buy button, which the prefab wires to BuyItem.
    /// </summary>
    public static GameObject UnlockedItem(GameObject parent)
    {
        GameObject row = NGUITools.AddChild(parent);
        UnlockedItemUI item = row.AddComponent<UnlockedItemUI>();
        item.buyButton = Child<UIButton>(row, "BuyButton");
        EventDelegate.Add(item.buyButton.onClick, item.BuyItem);
        return row;
    }

    /// <summary>A colour row of the style shop (DressUpMultiColorButton) as its MultiColorButtonUI reads it: the Normal and Selected groups.</summary>
    public static MultiColorButtonUI MultiColorButton(GameObject row)
    {
        MultiColorButtonUI button = row.AddComponent<MultiColorButtonUI>();
        Group(button, "Normal");
        Group(button, "Selected");
        return button;
    }
}
