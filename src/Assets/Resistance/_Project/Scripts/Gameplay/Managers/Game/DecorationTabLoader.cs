/*
 * Builds the decoration shop's tabbed menu for one room: each subcategory gets a scrollable panel
 * with its own DecorationMenuLoader, plus a tab button wired to that panel. LoadAll picks the
 * list. A name found in subCategoriesDict gets the default "Exclusive" and "All" panels as
 * Decoration items, then its own subcategories minus those restricted for the active room file.
 * Any other name gets only the two default panels, as TiledItem items. The "All" loader is kept in
 * a field, and every category prepared after it also adds its filter to that loader, so
 * preparation order decides what the All tab lists. ReloadAll pools the existing buttons, clears
 * both grids and loads again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FluxCore;
using UnityEngine;

public class DecorationTabLoader : MonoBehaviour
{
    /// <summary>
    /// Always prepared in this order. "Exclusive" comes before "All", so on a first load there is
    /// no All loader yet to receive the Exclusive filter.
    /// </summary>
    private readonly List<string> defaultSubCategories = new List<string>
    {
        "Exclusive",
        "All"
    };

    public GameObject panelsGrid;

    /// <summary>
    /// Keyed by HouseManager.Instance.ActiveRoomFilename, not by roomName. For example, a "Floor
    /// Decoration" menu opened while the active file is "Garden" skips "Carpet" and shows
    /// Exclusive, All, FloorLamp and Vase.
    /// </summary>
    private readonly Dictionary<string, List<string>> restrictedCategoriesDict = new Dictionary<string, List<string>>
    {
        {
            "Garden",
            new List<string>
            {
                "Carpet"
            }
        }
    };

    public string roomName;

    public GameObject tabsGrid;

    /// <summary>
    /// Maps a menu name to its subcategories in tab order. A subcategory can sit under several keys
    /// ("Vase" appears four times). "Garden" and "Fun" have empty lists, so they show only the
    /// default tabs.
    /// </summary>
    public static readonly Dictionary<string, List<string>> subCategoriesDict = new Dictionary<string, List<string>>
    {
        {
            "Living Room",
            new List<string>
            {
                "Armchair",
                "BookShelf",
                "Table"
            }
        },
        {
            "Bedroom",
            new List<string>
            {
                "Bed",
                "DressingTable",
                "Vase"
            }
        },
        {
            "Bathroom",
            new List<string>
            {
                "WashBasin",
                "Toilet",
                "BathTub",
                "Vase"
            }
        },
        {
            "Kitchen",
            new List<string>
            {
                "Cabinet",
                "Table",
                "Fridge",
                "Vase"
            }
        },
        {
            "Garden",
            new List<string>()
        },
        {
            "Fun",
            new List<string>()
        },
        {
            "Skills",
            new List<string>
            {
                "SkillCooking",
                "SkillMusic",
                "SkillSports",
                "SkillLogic"
            }
        },
        {
            "Wall Decoration",
            new List<string>
            {
                "Frame",
                "WallLamp",
                "WallAdorment",
                "Window"
            }
        },
        {
            "Floor Decoration",
            new List<string>
            {
                "Carpet",
                "FloorLamp",
                "Vase"
            }
        }
    };

    /// <summary>
    /// The loader of the "All" panel from the latest preparation; later categories append their
    /// CategoryName filters to it.
    /// </summary>
    private DecorationMenuLoader allCategoryMenuLoader;

    /// <summary>
    /// Returns the first key met while enumerating the dictionary whose list holds the name, so a
    /// shared entry such as "Vase" maps to just one room. An unmatched name is logged at high
    /// priority and gives null.
    /// </summary>
    public static string GetMainCategoryOfSub(string subCategory)
    {
        foreach (var kvp in subCategoriesDict)
        {
            if (kvp.Value.Contains(subCategory))
                return kvp.Key;
        }

        LogManager.Instance.logError(FluxUtils.stringArrayToString("SubCategory: ", subCategory,
                " doesn't have a main category"),
            LogPriority.High,
            "DecorationTabLoader",
            "GetMainCategoryOfSub",
            null);
        return null;
    }

    public void LoadAll()
    {
        if (subCategoriesDict.ContainsKey(roomName))
        {
            LoadDefaultCategories(GeneralItemType.Decoration);
            var subCategories = subCategoriesDict[roomName];
            // Starts empty so that a room file with no entry filters nothing out.
            var restrictedSubCategories = new List<string>();
            if (restrictedCategoriesDict.ContainsKey(HouseManager.Instance.ActiveRoomFilename))
                restrictedSubCategories = restrictedCategoriesDict[HouseManager.Instance.ActiveRoomFilename];
            foreach (var s in subCategories)
            {
                if (restrictedSubCategories != null && restrictedSubCategories.Contains(s))
                    continue;
                PrepareDecorationPanel(s, GeneralItemType.Decoration);
            }
        }
        else
        {
            foreach (var ss in defaultSubCategories)
                PrepareDecorationPanel(ss, GeneralItemType.TiledItem);
        }
    }

    public void RecyleAllButtons()
    {
        // Passing true includes inactive children, so buttons on hidden tab panels are pooled as
        // well.
        var decorationButtons = panelsGrid.GetComponentsInChildren<DecorationButtonUI>(true);
        foreach (var decorationButton in decorationButtons)
            decorationButton.PrepareForPool(true);
    }

    public void ReloadAll()
    {
        // Runs while the buttons are still under panelsGrid, before the grids are cleared.
        RecyleAllButtons();
        tabsGrid.transform.DestroyAllChildren();
        panelsGrid.transform.DestroyAllChildren();
        LoadAll();
    }

    public void ReloadAll(string rName)
    {
        // LoadAll and every RoomName filter read this field, so it must be set before reloading.
        roomName = rName;
        ReloadAll();
    }

    private GameObject CreateEmptyDecorationPanel()
    {
        var panel =
            MenuPrefabs.Panel(gameObject, "Prefabs/Menu/Decoration/DecorationShopPanel", new[] { typeof(UIGrid), typeof(InactiveGameObjectStorage) },
                typeof(UIPanel), typeof(UIScrollView), typeof(ScrollViewDynamicDisplayer), typeof(DecorationButtonUIDynamicViewBinder));
        // Parented under panelsGrid at its local origin; PrepareTab hides it and hands it to a
        // tab.
        panel.transform.parent = panelsGrid.transform;
        panel.transform.localPosition = Vector3.zero;
        return panel;
    }

    private void LoadDefaultCategories(GeneralItemType itemType)
    {
        // Only the Decoration type prepares anything, which is why LoadAll's other branch prepares
        // the defaults itself as TiledItem.
        foreach (var s in defaultSubCategories)
            if (itemType == GeneralItemType.Decoration)
                PrepareDecorationPanel(s, GeneralItemType.Decoration);
    }

    private void OnEnable()
    {
        // Runs on every enable, so the tab strip returns to its start each time the menu reopens.
        StartCoroutine(ResetScrollPosition());
    }

    private void PrepareDecorationPanel(string category, GeneralItemType gItemType)
    {
        var panel = CreateEmptyDecorationPanel();
        panel.name = "DecorationShopPanel_" + category;
        var loader = panel.AddComponent<DecorationMenuLoader>();
        loader.category = category;
        loader.gItemType = gItemType;
        // Each panel filters on the current room; the switch below then adds category filters.
        loader.filters.Add(new Filter(FilterType.RoomName, roomName.TrimEmptySpaces()));
        switch (category)
        {
            case "All":
            {
                // The All panel lists "Exclusive" items by itself because that tab is prepared
                // just before it. For Living Room, its filters end up as RoomName, All, Exclusive,
                // Armchair, BookShelf and Table.
                allCategoryMenuLoader = loader;
                allCategoryMenuLoader.filters.Add(new Filter(FilterType.CategoryName, "All"));
                allCategoryMenuLoader.filters.Add(new Filter(FilterType.CategoryName, "Exclusive"));
                break;
            }
            default:
            {
                loader.filters.Add(new Filter(FilterType.CategoryName, category.TrimEmptySpaces()));
                // Only categories prepared after "All" reach its loader.
                if (allCategoryMenuLoader != null)
                    allCategoryMenuLoader.filters.Add(new Filter(FilterType.CategoryName, category.TrimEmptySpaces()));
                break;
            }
        }
        PrepareTab(panel, category);
    }

    /// <summary>
    /// Creates the tab under tabsGrid and names its foreground sprites
    /// "DecorationCategory/DecorationCategory_&lt;category&gt;", adding "_Selected" for the
    /// selected state. "Exclusive" and "All" add suffixes to the background sprite. "All" also
    /// switches to StorageCategory icons, whose names have no underscore before the category, and
    /// becomes the default tab.
    /// </summary>
    private void PrepareTab(GameObject panel, string category)
    {
        var tab = MenuPrefabs.Tab(gameObject, "Prefabs/Menu/Decoration/DecorationShopTab");
        tab.transform.parent = tabsGrid.transform;
        tab.name = "DecorationShopTab_" + category;
        tab.transform.localPosition = Vector3.zero;
        var tabButton = tab.GetComponent<TabButton>();
        tabButton.selectedButton.transform.FindChild("Foreground").GetComponent<UISprite>().spriteName =
            "DecorationCategory/DecorationCategory_" + category + "_Selected";
        tabButton.unselectedButton.transform.FindChild("Foreground").GetComponent<UISprite>().spriteName =
            "DecorationCategory/DecorationCategory_" + category;
        switch (category)
        {
            case "Exclusive":
            {
                tabButton.selectedButton.GetComponent<UISprite>().spriteName += "_exclusive";
                break;
            }
            case "All":
            {
                tabButton.selectedButton.GetComponent<UISprite>().spriteName += "_special";
                tabButton.selectedButton.transform.FindChild("Foreground").GetComponent<UISprite>().spriteName =
                    "StorageCategory/StorageCategory" + category + "_Selected";
                tabButton.unselectedButton.transform.FindChild("Foreground").GetComponent<UISprite>().spriteName =
                    "StorageCategory/StorageCategory" + category;
                tabButton.defaultActive = true;
                break;
            }
        }
        tabButton.tabPanel = panel;
        // The panel starts hidden, and the TabController on this object decides which panel is
        // shown.
        panel.SetActive(false);
        tabButton.tabController = GetComponent<TabController>();
    }

    private IEnumerator ResetScrollPosition()
    {
        tabsGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        // Waits 0.05 seconds of scaled game time after resetting the scroll view before it
        // repositions the grid under the "Tabs" child.
        yield return new WaitForSeconds(0.05f);
        transform.FindChild("Tabs").GetComponentInChildren<UIGrid>().Reposition();
    }
}
