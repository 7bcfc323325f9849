/*
 * Builds the dress-up tab strip and one item panel per category, and keeps the selected tab
 * aligned with the wardrobe screen. LoadAll creates each panel from a prefab under panelsGrid and
 * configures its DressUpMenuLoader with a filter and category. It then adds a matching tab under
 * tabsGrid that owns the panel through the TabController. ReloadAll destroys the children of both
 * grids first, so a reload rebuilds the tabs rather than duplicating them. On enable, the tab
 * whose category is selected in the wardrobe tab loader is activated and scrolled into view.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class DressUpTabLoader : MonoBehaviour
{
    public bool isFirstTime;
    public GameObject panelsGrid;
    public bool showWardrobeItems;
    public GameObject tabsGrid;

    /// <summary>
    /// Dress categories that get a tab, in this order, after the body part and item set tabs.
    /// </summary>
    public List<DressType> dressTypeList = new List<DressType>
    {
        DressType.Foot,
        DressType.Glasses,
        DressType.Hat,
    };

    /// <summary>
    /// Turns the body part tabs off; item set and dress tabs are always built.
    /// </summary>
    public bool showBodyParts = true;

    public void ReloadAll()
    {
        tabsGrid.transform.DestroyAllChildren(false);
        panelsGrid.transform.DestroyAllChildren(false);
        LoadAll();
    }

    /// <summary>
    /// Finds the wardrobe panel by tag, takes its first WardrobeTabLoader, and reads the category
    /// of the tab whose selected button is active. It then activates the tab here with the same
    /// category. If any step finds nothing, the tabs are left as they are.
    /// </summary>
    private void OnEnable()
    {
        StartCoroutine(ResetScrollPosition());
        var wardrobePanel = GameObject.FindGameObjectWithTag("DressUpPanel");
        if (wardrobePanel != null)
        {
            var wardrobeTabLoaders = wardrobePanel.GetComponentsInChildren<WardrobeTabLoader>(true);
            if (wardrobeTabLoaders != null && wardrobeTabLoaders.Length > 0)
            {
                var wardrobeTabLoader = wardrobeTabLoaders[0];
                var unlockedTabs = new List<TabButton>(wardrobeTabLoader.tabsGrid.GetComponentsInChildren<TabButton>(true));
                var selectedTab = unlockedTabs.Find(t => t.selectedButton.activeSelf);
                if (selectedTab != null)
                {
                    var dressUpTabs = new List<DressUpTabButtonUI>(tabsGrid.GetComponentsInChildren<DressUpTabButtonUI>(true));
                    var activeCategory = selectedTab.gameObject.GetComponent<DressUpTabButtonUI>().category;
                    var activeTab = dressUpTabs.Find(wb => wb.category == activeCategory);
                    if (activeTab != null)
                    {
                        activeTab.gameObject.GetComponent<TabButton>().ActivateTab();
                        var scrollView = GetComponentInChildren<UIScrollView>();
                        var panel = scrollView.GetComponent<UIPanel>();
                        var tabPos = activeTab.gameObject.transform.localPosition;
                        // The scroll view moves opposite to the tab while the clip offset moves
                        // with it, keeping the clip area in place. A tab at (120, 0) gives a view
                        // position of (-120, 0) and an offset of (120, 0), after which
                        // RestrictWithinBounds clamps at once.
                        scrollView.transform.localPosition = tabPos * -1;
                        panel.clipOffset = new Vector2(tabPos.x, tabPos.y);
                        scrollView.RestrictWithinBounds(true);
                    }
                }
            }
        }
    }

    private void Start()
    {
        ReloadAll();
    }

    private GameObject CreateEmptyDressUpPanel()
    {
        string prefabFilePath;
        if (isFirstTime)
        {
            prefabFilePath = "Prefabs/Menu/DressUp/DressUpPanel_FirstTime";
        }
        else
        {
            prefabFilePath = "Prefabs/Menu/DressUp/DressUpPanel";
        }

        // The first-time prefab is used when isFirstTime is set. The panel is then parented under
        // panelsGrid at the origin.
        var dressUpPanel =
            MenuPrefabs.Panel(gameObject, prefabFilePath, new[] { typeof(UITable) }, typeof(UIPanel), typeof(DressUpMenuLoader));

        dressUpPanel.transform.parent = panelsGrid.transform;
        dressUpPanel.transform.localPosition = Vector3.zero;

        return dressUpPanel;
    }

    /// <summary>
    /// The order of calls sets the tab order: Featured first outside the first-time flow, then body
    /// parts, item sets and the dress list.
    /// </summary>
    private void LoadAll()
    {
        if (!isFirstTime)
        {
            //load Featured tab.
            var featuredPanel = CreateEmptyDressUpPanel();
            // The Featured panel is exclusive, so it draws from all collections and keeps only
            // items that carry the Featured category filter.
            var dressUpMenuLoader = featuredPanel.GetComponentInChildren<DressUpMenuLoader>();
            dressUpMenuLoader.bpType = BodyPartType.Skin;
            dressUpMenuLoader.showWardrobeItems = showWardrobeItems;
            dressUpMenuLoader.filters.Add(new Filter(FilterType.CategoryName, "Featured"));
            dressUpMenuLoader.isExclusive = true;
            featuredPanel.name = "DressUpPanel_featured";
            PrepareFeaturedTab(featuredPanel);
        }

        if (showBodyParts)
        {
            foreach (var bodyPartType in DressUpConstants.bodyPartTypes)
            {
                PrepareDressUpPanel(bodyPartType);
            }
        }

        foreach (var csType in DressUpConstants.customSetTypes)
        {
            PrepareDressUpPanel(csType);
        }

        foreach (var dressType in dressTypeList)
        {
            PrepareDressUpPanel(dressType);
        }
    }

    /// <summary>
    /// Each overload creates a panel, sets the loader's item type and matching enum field, and
    /// filters by that enum's name through PrepareMenuLoader.
    /// </summary>
    private void PrepareDressUpPanel(BodyPartType bpType)
    {
        var bpDressUpPanel = CreateEmptyDressUpPanel();
        var dressUpMenuLoader = bpDressUpPanel.GetComponentInChildren<DressUpMenuLoader>();
        dressUpMenuLoader.itemType = CustomizableItemType.BodyPart;
        dressUpMenuLoader.bpType = bpType;
        PrepareMenuLoader(bpDressUpPanel, dressUpMenuLoader, FilterType.BodyPartType, bpType.ToString());
    }

    private void PrepareDressUpPanel(DressType dType)
    {
        var dressDressUpPanel = CreateEmptyDressUpPanel();
        var dressUpMenuLoader = dressDressUpPanel.GetComponentInChildren<DressUpMenuLoader>();
        dressUpMenuLoader.itemType = CustomizableItemType.Dress;
        dressUpMenuLoader.dType = dType;
        PrepareMenuLoader(dressDressUpPanel, dressUpMenuLoader, FilterType.DressType, dType.ToString());
    }

    private void PrepareDressUpPanel(CustomizableItemSetType csType)
    {
        var csDressUpPanel = CreateEmptyDressUpPanel();
        var dressUpMenuLoader = csDressUpPanel.GetComponentInChildren<DressUpMenuLoader>();
        dressUpMenuLoader.itemType = CustomizableItemType.CustomizableItemSet;
        dressUpMenuLoader.csType = csType;
        PrepareMenuLoader(csDressUpPanel, dressUpMenuLoader, FilterType.CustomizableItemSetType, csType.ToString());
    }

    /// <summary>
    /// Works like PrepareTab but with fixed Featured sprites, including a distinct selected
    /// background. It sets no category on the DressUpTabButtonUI and no default-active flag.
    /// </summary>
    private void PrepareFeaturedTab(GameObject panel)
    {
        var tab = MenuPrefabs.Tab(gameObject,
            "Prefabs/Menu/DressUp/DressUpTabButton", typeof(DressUpTabButtonUI));
        tab.transform.parent = tabsGrid.transform;
        tab.name = "DressUpTab_featured";
        tab.transform.localPosition = Vector3.zero;
        var tabComponent = tab.GetComponent<TabButton>();
        tabComponent.selectedButton.transform.FindChild("Foreground").GetComponent<UISprite>().spriteName =
            "DressUpCategory_Featured_Selected";
        tabComponent.selectedButton.transform.GetComponent<UISprite>().spriteName = "9Slice/tab_selected_exclusive";
        tabComponent.unselectedButton.transform.FindChild("Foreground").GetComponent<UISprite>().spriteName =
            "DressUpCategory_Featured";
        tabComponent.tabPanel = panel;
        panel.SetActive(false);
        tabComponent.tabController = GetComponent<TabController>();
    }

    /// <summary>
    /// Copies the first-time and wardrobe flags, adds the filter, and takes an animation name from
    /// categoryAnimList when the category has one, otherwise leaving animationName unchanged. Panel
    /// and tab are named after the category, so "Hat" gives DressUpPanel_Hat.
    /// </summary>
    private void PrepareMenuLoader(GameObject panel, DressUpMenuLoader menuLoader, FilterType fType, string itemType)
    {
        menuLoader.isFirstTime = isFirstTime;
        menuLoader.showWardrobeItems = showWardrobeItems;
        menuLoader.filters.Add(new Filter(fType, itemType));

        if (DressUpConstants.categoryAnimList.ContainsKey(itemType))
        {
            menuLoader.animationName = DressUpConstants.categoryAnimList[itemType];
        }

        panel.name = "DressUpPanel_" + itemType;
        PrepareTab(panel, itemType);
    }

    /// <summary>
    /// Sprite names come from the category: "Hat" uses DressUpCategory_Hat and
    /// DressUpCategory_Hat_Selected. The Skin tab starts active. The panel is deactivated so that
    /// only the tab controller shows it.
    /// </summary>
    private void PrepareTab(GameObject panel, string category)
    {
        var tab = MenuPrefabs.Tab(gameObject,
            "Prefabs/Menu/DressUp/DressUpTabButton", typeof(DressUpTabButtonUI));
        tab.transform.parent = tabsGrid.transform;
        tab.name = "DressUpTab_" + category;
        tab.transform.localPosition = Vector3.zero;
        var tabComponent = tab.GetComponent<TabButton>();

        if (category == BodyPartType.Skin.ToString())
        {
            tabComponent.defaultActive = true;
        }

        tabComponent.selectedButton.transform.FindChild("Foreground").GetComponent<UISprite>().spriteName =
            "DressUpCategory_" + category + "_Selected";
        tabComponent.unselectedButton.transform.FindChild("Foreground").GetComponent<UISprite>().spriteName =
            "DressUpCategory_" + category;
        tabComponent.tabPanel = panel;
        panel.SetActive(false);
        tabComponent.tabController = GetComponent<TabController>();

        var dressUpTabButtonComponent = tab.GetComponent<DressUpTabButtonUI>();
        dressUpTabButtonComponent.category = category;
    }

    /// <summary>
    /// Resets the tab strip's scroll view at once, then repositions the grid under the Tabs child
    /// after 0.05 seconds.
    /// </summary>
    private IEnumerator ResetScrollPosition()
    {
        tabsGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();

        yield return new WaitForSeconds(0.05f);

        transform.FindChild("Tabs").GetComponentInChildren<UIGrid>().Reposition();
    }
}
