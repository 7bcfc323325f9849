/*
 * Builds the grid of decoration or tiled-item buttons for one menu tab. InitializeItemList picks a
 * prefab path for the configured item type and caches the loaded template. It then collects the
 * catalogue entries flagged for the menu. CheckFilter decides which items match the menu's room
 * and category filters. The CreateItems coroutine makes a button per item through CreateMenuItem,
 * hands each to the child InactiveGameObjectStorage, and repositions the UIGrid at the end.
 * Templates sit in a static dictionary keyed by item type, so all loaders of one type share one
 * loaded prefab.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FluxCore;
using UnityEngine;

public class DecorationMenuLoader : MenuLoaderBase
{
    public string category;
    public GeneralItemType gItemType;

    private InactiveGameObjectStorage inactiveGameObjectStorage;
    /// <summary>
    /// Filled only by InitializeItemList when the key is absent. CreateMenuItem reads it with the
    /// indexer, so InitializeItemList must have run for this gItemType first, or the lookup throws
    /// KeyNotFoundException.
    /// </summary>
    private static Dictionary<GeneralItemType, GameObject> buttonTemplates =
        new Dictionary<GeneralItemType, GameObject>();

    public DecorationMenuLoader() { }

    void Awake()
    {
        // Cached once here so that OnMenuItemCreate can register every new button with the same
        // storage.
        this.inactiveGameObjectStorage = this.GetComponentInChildren<InactiveGameObjectStorage>();
    }

    void OnEnable()
    {
        // Re-lays out the grid each time the menu becomes active, so buttons created while it was
        // hidden are placed correctly.
        this.RefreshMenuItemPositions();
    }
    
    public override bool CheckFilter(ItemBase item)
    {
        if (item == null)
        {
            return false;
        }

        // Custom from room filter
        List<string> filterRoomList = this.filters.FindAll(f => f.Type == FilterType.RoomName).ConvertAll(r => r.Value.TrimEmptySpaces());
        List<string> filterCategoryList = this.filters.FindAll(f => f.Type == FilterType.CategoryName).ConvertAll(r => r.Value.TrimEmptySpaces());

        // Room starts true, so a menu without room filters doesn't restrict by room. Category
        // starts false, so an item passes only if a category check below succeeds.
        bool roomFilterResult = true;
        bool categoryFilterResult = false;
        // Get the intersected roomlists of both the menu filter & the decoration itself, if the filter has no rooms then skip its usage
        List<Filter> itemRoomFilters = item.Filters.FindAll(f => f.Type == FilterType.RoomName);
        if (filterRoomList.Count > 0)
        {
            // Except leaves the menu rooms the item lacks, so every menu room must appear among
            // the item's rooms. Menu {Kitchen} with item {Kitchen, Bedroom} passes; menu {Kitchen,
            // Garden} with item {Kitchen} fails.
            roomFilterResult = !filterRoomList.Except(itemRoomFilters.ConvertAll(r => r.Value.TrimEmptySpaces())).Any();
        }
        // An "All" category matches any item, even one with no category filters of its own.
        if (filterCategoryList.Find(t => t == "All") != null) {
            categoryFilterResult = true;
        } else {
            List<Filter> itemCategoryFilters = item.Filters.FindAll(f => f.Type == FilterType.CategoryName);
            // If either side has no categories, the result stays false. Without "All", an item or
            // menu lacking category filters never passes.
            if (filterCategoryList.Count > 0 && itemCategoryFilters.Count > 0)
            {
                // The item must carry every category the menu filters on, the same subset test as
                // for rooms.
                categoryFilterResult = !filterCategoryList.Except(itemCategoryFilters.ConvertAll(r => r.Value)).Any();
            }
        }
        return roomFilterResult && categoryFilterResult;
    }

    public override GameObject CreateMenuItem(ItemBase item, Transform parent, bool usePool = false)
    {
        if (item == null)
        {
            SingletonComponent<LogManager>.Instance.logError("item cannot be null", LogPriority.Medium, "DecorationMenuLoader", "CreateMenuItem", null);
            return null;
        }

        if (parent == null)
        {
            SingletonComponent<LogManager>.Instance.logError("parent cannot be null", LogPriority.Medium, "DecorationMenuLoader", "CreateMenuItem", null);
            return null;
        }

        // A non-null cached template is spawned through ObjectPool. If Resources.Load returned
        // null, the button is built from the prefab path by MenuPrefabs instead.
        var menuItem = DecorationMenuLoader.buttonTemplates[this.gItemType] != null ? ObjectPool.Spawn(DecorationMenuLoader.buttonTemplates[this.gItemType]) : MenuPrefabs.DecorationButton(this.menuItemPrefabPath);

        // set parent
        menuItem.SetUiParent(parent.gameObject);

        // if no uidragview attach to it
        if (menuItem.GetComponent<UIDragScrollView>() == null)
        {
            // NGUI's UIDragScrollView lets a drag that starts on the button scroll the surrounding
            // view.
            menuItem.AddComponent<UIDragScrollView>();
        }

        // The name joins the item type and id, so each button can be told apart in the hierarchy.
        menuItem.name = "MenuItem" + item.ItemInfo.Type.ToString() + "_" + item.ItemInfo.Id;
        // set item
        DecorationButtonUI decorationButtonUI = menuItem.GetComponent<DecorationButtonUI>();
        decorationButtonUI.itemBase = item;
        // Runs after itemBase is assigned, so the refresh reads the new item.
        decorationButtonUI.ResetInformation();

        return menuItem;
    }

    public override GameObject GetMenuItemParentGameObject()
    {
        return this.gameObject.GetComponentInChildren<InactiveGameObjectStorage>().gameObject;
    }

    public override void InitializeItemList()
    {
        // The catalogue is gathered once per loader. Later calls keep the existing list, prefab
        // path and template.
        if (this.itemList.Count > 0)
        {
            return;
        }

        // Item types other than these two leave the prefab path unchanged and the item list empty.
        if (this.gItemType == GeneralItemType.DecorationItem)
        {
            this.menuItemPrefabPath = "Prefabs/Menu/Decoration/DecorationItemButton";
        }
        else if (this.gItemType == GeneralItemType.TiledItem)
        {
            this.menuItemPrefabPath = "Prefabs/Menu/Decoration/TiledItemButton";
        }

        if (!DecorationMenuLoader.buttonTemplates.ContainsKey(this.gItemType))
        {
            // A null Resources.Load result is cached too; CreateMenuItem then uses its MenuPrefabs
            // fallback.
            DecorationMenuLoader.buttonTemplates.Add(this.gItemType, Resources.Load<GameObject>(this.menuItemPrefabPath));
        }

        // PlayerPrefs.GetInt returns 0 for a missing key, so hidden items stay hidden unless the
        // preference is exactly 1.
        bool showAllMenuItems = PlayerPrefs.GetInt("ShowAllMenuItems") == 1;
        if (this.gItemType == GeneralItemType.DecorationItem)
        {
            this.itemList = StorageManager.Instance.decorItemCollection.DecorationList.FindAll(d => showAllMenuItems || d.ItemInfo.ShowInMenu).ConvertAll(d => (ItemBase)d);
        }
        else if (this.gItemType == GeneralItemType.TiledItem)
        {
            this.itemList = StorageManager.Instance.tiledItemCollection.TiledItemList.FindAll(t => showAllMenuItems || t.ItemInfo.ShowInMenu).ConvertAll(t => (ItemBase)t);
        }
    }

    public override void OnMenuItemCreate(GameObject aMenuItem)
    {
        this.inactiveGameObjectStorage.registerGameObject(aMenuItem, false);
    }

    public override void RefreshMenuItemPositions()
    {
        this.gameObject.GetComponentInChildren<UIGrid>().Reposition();
    }

    /// <summary>
    /// Creates a menu item for each entry of toCreateItemList under parentGameObject,
    /// spread over several frames
    /// </summary>
    /// <returns>The items.</returns>
    protected override IEnumerator CreateItems(List<ItemBase> toCreateItemList, GameObject parentGameObject)
    {
        // Stays false until every button exists and the grid has been repositioned.
        this.IsAllItemsLoaded = false;

        // The first yield comes after 13 successful creations, then after every 20. Failed items
        // don't count. With 50 items and no failures, the coroutine pauses after items 13 and 33,
        // and the last 17 finish in the third frame.
        int nextSleep = 13;
        foreach (ItemBase item in toCreateItemList)
        {
            try
            {
                GameObject menuItem = CreateMenuItem(item, parentGameObject.transform);
                OnMenuItemCreate(menuItem);
                nextSleep--;
            }
            catch (System.Exception)
            {
                // A failed item is only logged, and the loop continues with the next one.
                SingletonComponent<LogManager>.Instance.logError("DecorationItem creation failed", LogPriority.Emergency, "DecorationMenuLoader", "CreateItems");
            }

            if (nextSleep == 0)
            {
                nextSleep = 20;
                yield return null;
            }
        }

        // Repositions once after all buttons are added, then waits a frame before reporting that
        // loading is finished.
        this.RefreshMenuItemPositions();

        yield return null;

        this.IsAllItemsLoaded = true;
    }
}
