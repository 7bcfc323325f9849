/*
 * Builds the wardrobe's category tabs and their item panels at Start. There is one tab and panel
 * pair per entry in DressUpConstants' body part, item set and dress type lists, in that order.
 * Each panel gets a WardrobeMenuLoader set to its category, an empty-wardrobe placeholder that
 * watches the panel's UITable, and a tab linked to it. On each enable the tab list is scrolled
 * back and laid out again. After one frame, the tab matching the category selected in the dress-up
 * panel is activated and scrolled into view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class WardrobeTabLoader : MonoBehaviour
{
    public GameObject tabsGrid;
    public GameObject panelsGrid;

    /// <summary>
    /// Local position for each panel's empty-wardrobe placeholder, 350 units up from the panel
    /// origin.
    /// </summary>
    private Vector3 wardrobeNoItemsLocalOffset = new Vector3(0.00f, 350.00f, 0.00f);

    /// <summary>
    /// The grid is laid out again after a short wait rather than in the same frame as the scroll
    /// reset.
    /// </summary>
    IEnumerator ResetScrollPosition()
    {
        tabsGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        yield return new WaitForSeconds(0.05f);
        transform.FindChild("Tabs").GetComponentInChildren<UIGrid>().Reposition();
    }

    #region Focus on Active Menu Tab

    void OnEnable()
    {
        StartCoroutine(ResetScrollPosition());
        StartCoroutine(SyncTabSelectRoutine());
    }

    IEnumerator SyncTabSelectRoutine()
    {
        yield return null;
        GameObject parentPanel = GameObject.FindGameObjectWithTag("DressUpPanel");

        if (parentPanel != null)
        {
            // Only the first DressUpTabLoader under the tagged panel is used, inactive ones
            // included.
            DressUpTabLoader tabLoader = parentPanel.GetComponentsInChildren<DressUpTabLoader>(true)[0];
            if (tabLoader != null)
            {
                List<TabButton> tabButtonsOfDressUp = new List<TabButton>(tabLoader.tabsGrid.GetComponentsInChildren<TabButton>(true));
                // The dress-up tab whose selected-state object is active is taken as the current
                // category.
                TabButton activeUpperTabButton = tabButtonsOfDressUp.Find(t => t.selectedButton.activeSelf);

                if (activeUpperTabButton != null)
                {
                    string activeCategory = activeUpperTabButton.gameObject.GetComponent<DressUpTabButtonUI>().category;

                    List<DressUpTabButtonUI> wardrobeTabButtons = new List<DressUpTabButtonUI>(tabsGrid.GetComponentsInChildren<DressUpTabButtonUI>(true));
                    DressUpTabButtonUI wardrobeSameTabButton = wardrobeTabButtons.Find(wb => wb.category == activeCategory);

                    // If no wardrobe tab has that category, the wardrobe tab that is already
                    // selected becomes the target.
                    if (wardrobeSameTabButton == null)
                    {
                        TabButton wardrobeTabButton = new List<TabButton>(tabsGrid.GetComponentsInChildren<TabButton>(true)).Find(tabButton => tabButton.IsTabButtonSelected);
                        wardrobeSameTabButton = wardrobeTabButton != null ? wardrobeTabButton.GetComponent<DressUpTabButtonUI>() : null;
                    }

                    if (wardrobeSameTabButton != null)
                    {
                        wardrobeSameTabButton.gameObject.GetComponent<TabButton>().ActivateTab();
                        //IMPORTANT :: Reactivationa and UI-PRE-Transform scroll focus
                        UIScrollView scrollView = GetComponentInChildren<UIScrollView>();
                        UIPanel clickPanel = scrollView.GetComponent<UIPanel>();

                        Vector3 tabPosition = wardrobeSameTabButton.gameObject.transform.localPosition;
                        // For example, a tab at local (240, 0, 0) moves the scroll view to (-240,
                        // 0, 0) and sets the clip offset to (240, 0). Moving the panel one way and
                        // the clip offset the other keeps the clip region over the tab.
                        scrollView.transform.localPosition = tabPosition * -1;
                        clickPanel.clipOffset = new Vector2(tabPosition.x, tabPosition.y);
                        // Focus scroll bar.
                        scrollView.RestrictWithinBounds(true);
                    }
                }
            }
        }
    }
    #endregion

    void Start()
    {
        ReloadAll();
    }

    void LoadAll()
    {
        #region BODYPARTS
        foreach (var item in DressUpConstants.bodyPartTypes)
        {
            PrepareDressUpPanel(item);
        }
        #endregion

        #region ITEM SETS
        foreach (var item in DressUpConstants.customSetTypes)
        {
            PrepareDressUpPanel(item);
        }
        #endregion

        #region DRESS ITEMS
        foreach (var item in DressUpConstants.dressTypes)
        {
            PrepareDressUpPanel(item);
        }
        #endregion
    }

    // Implemented to avoid prefab saving
    public void ReloadAll()
    {
        // Both grids are emptied first, so a reload does not leave the previous tabs and panels
        // beside the new ones.
        tabsGrid.transform.DestroyAllChildren();
        panelsGrid.transform.DestroyAllChildren();

        LoadAll();
    }

    #region DRESSUP PANELS

    GameObject CreateEmptyDressUpPanel()
    {
        // The panel prefab comes with a UITable, a UIPanel and a WardrobeMenuLoader, and is placed
        // at the origin of panelsGrid.
        GameObject dressUpPanel = MenuPrefabs.Panel(gameObject, "Prefabs/Menu/DressUp/WardrobePanel", new[] { typeof(UITable) }, typeof(UIPanel), typeof(WardrobeMenuLoader));
        dressUpPanel.transform.parent = panelsGrid.transform;
        dressUpPanel.transform.localPosition = Vector3.zero;

        return dressUpPanel;
    }

    WardrobeEmptyHandler AddWardrobeNoItemsToPanel(GameObject panel, Vector3 localPosition = default(Vector3))
    {
        // The placeholder is a child of the panel, so it is shown and hidden with the panel.
        GameObject wardrobeNoItemsPanel = panel.AddChild("Prefabs/Menu/DressUp/WardrobeNoItems");
        wardrobeNoItemsPanel.transform.localPosition = localPosition;

        // Adds a WardrobeEmptyHandler only if the placeholder prefab lacks one.
        return NGUITools.AddMissingComponent<WardrobeEmptyHandler> (wardrobeNoItemsPanel);
    }

    void PrepareDressUpPanel(BodyPartType bpType)
    {
        GameObject dressUpPanel = CreateEmptyDressUpPanel();
        WardrobeMenuLoader menuLoader = dressUpPanel.GetComponentInChildren<WardrobeMenuLoader>();
        // The placeholder gets the category for its shop button and starts tracking the panel's
        // UITable at once, while the panel is still active.
        AddWardrobeNoItemsToPanel(dressUpPanel, wardrobeNoItemsLocalOffset).SetCategory(bpType.ToString()).SetToTrackRootTransform(dressUpPanel.GetComponentInChildren<UITable>().transform);

        menuLoader.itemType = CustomizableItemType.BodyPart;
        menuLoader.bpType = bpType;

        // Categories missing from categoryAnimList leave animationName at its default.
        if (DressUpConstants.categoryAnimList.ContainsKey(bpType.ToString()))
        {
            menuLoader.animationName = DressUpConstants.categoryAnimList[bpType.ToString()];
        }

        dressUpPanel.name = "WardrobePanel_" + bpType.ToString();
        PrepareTab(dressUpPanel, bpType.ToString());
    }

    /// <summary>
    /// Same steps as the body part version, for a dress type.
    /// </summary>
    void PrepareDressUpPanel(DressType dType)
    {
        GameObject dressUpPanel = CreateEmptyDressUpPanel();
        WardrobeMenuLoader menuLoader = dressUpPanel.GetComponentInChildren<WardrobeMenuLoader>();
        AddWardrobeNoItemsToPanel(dressUpPanel, wardrobeNoItemsLocalOffset).SetCategory(dType.ToString()).SetToTrackRootTransform(dressUpPanel.GetComponentInChildren<UITable>().transform);

        menuLoader.itemType = CustomizableItemType.Dress;
        menuLoader.dType = dType;

        if (DressUpConstants.categoryAnimList.ContainsKey (dType.ToString()))
        {
            menuLoader.animationName = DressUpConstants.categoryAnimList [dType.ToString()];
        }

        dressUpPanel.name = "WardrobePanel_" + dType.ToString();
        PrepareTab(dressUpPanel, dType.ToString());
    }

    /// <summary>
    /// Same steps again, for an item set type.
    /// </summary>
    void PrepareDressUpPanel(CustomizableItemSetType csType)
    {
        GameObject dressUpPanel = CreateEmptyDressUpPanel();
        WardrobeMenuLoader menuLoader = dressUpPanel.GetComponentInChildren<WardrobeMenuLoader>();
        AddWardrobeNoItemsToPanel(dressUpPanel, wardrobeNoItemsLocalOffset).SetCategory(csType.ToString()).SetToTrackRootTransform(dressUpPanel.GetComponentInChildren<UITable>().transform);

        menuLoader.itemType = CustomizableItemType.CustomizableItemSet;
        menuLoader.csType = csType;

        if (DressUpConstants.categoryAnimList.ContainsKey (csType.ToString()))
        {
            menuLoader.animationName = DressUpConstants.categoryAnimList [csType.ToString()];
        }

        dressUpPanel.name = "WardrobePanel_" + csType.ToString();
        PrepareTab(dressUpPanel, csType.ToString());
    }
    #endregion

    #region DRESSUP TABS

    void PrepareTab(GameObject panel, string category)
    {
        GameObject go = MenuPrefabs.Tab(gameObject, "Prefabs/Menu/DressUp/wardrobeTabButton", typeof(DressUpTabButtonUI));
        go.transform.parent = tabsGrid.transform;
        go.name = "WardrobeTab_" + category;
        go.transform.localPosition = Vector3.zero;
        TabButton tabButton = go.GetComponent<TabButton>();

        // The Skin tab is the one marked active by default.
        if (category == BodyPartType.Skin.ToString())
        {
            tabButton.defaultActive = true;
        }

        // Sprite names follow the category; for example, Skin uses DressUpCategory_Skin_Selected
        // and DressUpCategory_Skin.
        tabButton.selectedButton.transform.FindChild("Foreground").GetComponent<UISprite>().spriteName = "DressUpCategory_" + category + "_Selected";
        tabButton.unselectedButton.transform.FindChild("Foreground").GetComponent<UISprite>().spriteName = "DressUpCategory_" + category;

        tabButton.tabPanel = panel;

        // The panel starts hidden. The placeholder's tracking coroutine stops with it and is
        // started again by the placeholder's OnEnable when the panel is next enabled.
        panel.SetActive(false);
        tabButton.tabController = GetComponent<TabController>();
        // This category is what SyncTabSelectRoutine compares against the dress-up tabs.
        go.GetComponent<DressUpTabButtonUI>().category = category;
    }

    #endregion
}
