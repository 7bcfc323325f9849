/*
 * Points the player at a decoration category, a decorative item or a room tab in the decoration
 * panel by driving the panel's tabs and showing an animated arrow. Each static entry point acts at
 * once when the player is in the house: it closes popups, finds the control and calls Focus.
 * Otherwise it clears the scene parameters, stores this type and the focus input under the
 * DecorationShopFocus keys, and changes room. FocusRoutine branches on the target's runtime type
 * and waits a few frames between steps so each tab change can settle. It removes the two scene
 * parameters and switches the game state to Decoration when it finishes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FluxCore;
using UnityEngine;

/// <summary>
/// This class focus on certain UI in the Decoration Panel by visually playing animation to point at the UI
/// </summary>
public sealed class DecorationPanelFocusControl : DecorationStoragePanelFocusBase
{
    public DecorationPanelFocusControl()
    {
    }

    /// <summary>
    /// Static method that focus decoration panel on category
    /// </summary>
    /// <param name="categoryName">Category name must be valid localization name of category tab</param>
    public static void ShowFocusOnCategoryGuide(string categoryName)
    {
        if (ManagerBase<HouseManager>.Instance.IsInHouse(false))
        {
            ManagerBase<PopUpManager>.Instance.CloseAllPopUps();
            // The main category is derived from the sub category, so FocusRoutine can select the
            // main category as a room tab before it selects the sub category tab.
            FindObjectOfType<DecorationPanelFocusControl>().Focus(MainSubCategoryPair.Create(DecorationTabLoader.GetMainCategoryOfSub(categoryName), categoryName));
        }
        else
        {
            ManagerBase<GameManager>.Instance.CleanSceneParameters();
            ManagerBase<GameManager>.Instance.AddSceneParameter("DecorationShopFocusType", typeof(DecorationPanelFocusControl));
            ManagerBase<GameManager>.Instance.AddSceneParameter("DecorationShopFocusInput", MainSubCategoryPair.Create(DecorationTabLoader.GetMainCategoryOfSub(categoryName), categoryName));
            // The focus input stays stored under the two keys; FocusRoutine removes them when it
            // finishes.
            ManagerBase<HouseManager>.Instance.ChangeRoom(string.Empty, RoomType.Room, false, true);
        }
    }

    /// <summary>
    /// Static method that focus decoration panel on decorative item
    /// </summary>
    /// <param name="itemName">Item name must be valid localization name of decorative item's shop card</param>
    public static void ShowFocusOnItemGuide(string itemName)
    {
        if (ManagerBase<HouseManager>.Instance.IsInHouse(false))
        {
            ManagerBase<PopUpManager>.Instance.CloseAllPopUps();
            // Whatever the name lookup returns is the focus target: FocusRoutine handles it only
            // as an ItemBase, and on null it stops at once without clearing the scene parameters.
            FindObjectOfType<DecorationPanelFocusControl>().Focus(ManagerBase<StorageManager>.Instance.decorItemCollection.GetDecorationDetailsByName(itemName));
        }
        else
        {
            ManagerBase<GameManager>.Instance.CleanSceneParameters();
            ManagerBase<GameManager>.Instance.AddSceneParameter("DecorationShopFocusType", typeof(DecorationPanelFocusControl));
            ManagerBase<GameManager>.Instance.AddSceneParameter("DecorationShopFocusInput", ManagerBase<StorageManager>.Instance.decorItemCollection.GetDecorationDetailsByName(itemName));
            ManagerBase<HouseManager>.Instance.ChangeRoom(string.Empty, RoomType.Room, false, true);
        }
    }

    /// <summary>
    /// Static method that focus decoration panel on room category
    /// </summary>
    /// <param name="roomName">Room name must be valid localization name of room category</param>
    public static void ShowFocusOnRoomGuide(string roomName)
    {
        if (ManagerBase<HouseManager>.Instance.IsInHouse(false))
        {
            ManagerBase<PopUpManager>.Instance.CloseAllPopUps();
            FindObjectOfType<DecorationPanelFocusControl>().Focus(roomName);
        }
        else
        {
            ManagerBase<GameManager>.Instance.CleanSceneParameters();
            ManagerBase<GameManager>.Instance.AddSceneParameter("DecorationShopFocusType", typeof(DecorationPanelFocusControl));
            ManagerBase<GameManager>.Instance.AddSceneParameter("DecorationShopFocusInput", roomName);
            ManagerBase<HouseManager>.Instance.ChangeRoom(string.Empty, RoomType.Room, false, true);
        }
    }

    /// <summary>
    /// Hides the protected base method behind a public one with the same behaviour, so outside
    /// callers can open the panel.
    /// </summary>
    public new void OpenDecorationPanel()
    {
        base.OpenDecorationPanel();
    }

    /// <summary>
    /// Select room category in the decoration panel
    /// </summary>
    /// <param name="roomName">must be valid localization name of room category</param>
    public void SelectRoomCategory(string roomName)
    {
        // The panel is opened first so the room selection buttons exist under the controller when
        // they are searched.
        OpenDecorationPanel();
        // select decoration panel tab

        RoomSelectionButtonUI[] allRoomSelectionButtonUIs = this.DecorationPanelController.GetComponentsInChildren<RoomSelectionButtonUI>();

        // Only the first button whose roomName equals the argument is used; if no button matches,
        // nothing happens.
        foreach (RoomSelectionButtonUI roomSelectionButtonUI in allRoomSelectionButtonUIs)
        {
            if (roomSelectionButtonUI.roomName != roomName)
                continue;
            // The tween is played forward before the forced click, so the tab looks selected as
            // well as acting selected.
            roomSelectionButtonUI.GetComponent<UIPlayTween>().Play(true);
            roomSelectionButtonUI.GetComponent<UIButton>().ForceOnClick();
            break;
        }
    }

    protected override IEnumerator FocusRoutine(object target)
    {
        // A null target stops here, before the scene parameters are removed.
        if (target == null)
        {
            yield break;
        }
        if (target is ItemBase)
        {
            ItemBase targetItemBase = target as ItemBase;
            List<Filter> roomFilters = targetItemBase.GetFilterList(FilterType.RoomName);
            // The "Skills" room filter wins over the others, so filters ["Bedroom", "Skills"] give
            // "Skills" and ["Bedroom", "Hall"] give "Bedroom".
            Filter skillFilter = roomFilters.Find(f => f.Value == "Skills");
            string roomName;
            if (skillFilter == null)
            {
                // The item is expected to carry at least one room-name filter; index 0 is read
                // without a check.
                roomName = roomFilters[0].Value;
            }
            else
            {
                roomName = skillFilter.Value;
            }
            List<string> categoryNames = targetItemBase.GetFilterList(FilterType.CategoryName).Select(f => f.Value).ToList();
            if (categoryNames.Count == 0)
            {
                // An item with no category filter falls back to the "All" category, which both the
                // tab search and the scroll-view loader search can match.
                categoryNames.Add("All");
            }

            // The UI is reset to the room tab before anything is selected, and the frame waits let
            // each click update the panel before the next step reads it.
            GoToDefaultState();
            yield return new WaitForFrame(3);

            OpenDecorationPanel();
            yield return new WaitForFrame(2);

            SelectRoomCategory(roomName);
            yield return new WaitForFrame(2);

            yield return SelectDecorationSubCategory(categoryNames);
            yield return new WaitForFrame(2);

            // This runs last because it needs the matching category loader to be active and its
            // items loaded.
            yield return FocusOnDecorationItemInScrollView(targetItemBase, categoryNames);
        }
        else if (target is string)
        {
            GoToDefaultState();
            OpenDecorationPanel();
            yield return new WaitForFrame(1);
            // A string target is treated as a room name.
            SelectRoomCategory(target as string);
        }
        else if (target is MainSubCategoryPair)
        {
            MainSubCategoryPair mainSubCategoryPair = target as MainSubCategoryPair;

            GoToDefaultState();
            OpenDecorationPanel();
            yield return new WaitForFrame(1);
            // The main category is selected through the room buttons, so it must match a button's
            // roomName.
            SelectRoomCategory(mainSubCategoryPair.mainCategory);
            yield return new WaitForFrame(1);
            yield return SelectDecorationSubCategory(new List<string> { mainSubCategoryPair.subCategory });
        }
        else
        {
            // Reached for any target that is not an ItemBase, string or MainSubCategoryPair; the
            // scene parameters are still removed after it.
            SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new string[]{"Given focus target is of unsupported type: ", target.GetType().ToString()}), LogPriority.C);
        }
        ManagerBase<GameManager>.Instance.RemoveSceneParameter("DecorationShopFocusType");
        ManagerBase<GameManager>.Instance.RemoveSceneParameter("DecorationShopFocusInput");

        ManagerBase<GameManager>.Instance.ChangeGameState(GameStateKeys.Decoration);
    }

    private IEnumerator FocusOnDecorationItemInScrollView(ItemBase targetItemBase, List<string> categoryNames)
    {
        // An empty or null list stops here; FocusRoutine always passes at least "All".
        if (categoryNames == null || categoryNames.Count == 0)
        {
            yield break;
        }
        DecorationMenuLoader[] dmls = this.DecorationPanelController.GetComponentsInChildren<DecorationMenuLoader>();
        // The first loader whose category is among the item's categories is chosen; when none
        // matches, the "All" loader is used, and if that is missing no arrow is shown.
        DecorationMenuLoader dml = dmls.FirstOrDefault(d => categoryNames.Contains(d.category)); // a specific category
        if (dml == null)
        {
            dml = dmls.FirstOrDefault(d => d.category == "All"); // all category (alternative)
        }
        if (dml == null)
        {
            yield break;
        }
        // Waiting for loading matters because FocusOnItem searches the displayer's items by id and
        // cannot find an item that is not loaded yet.
        yield return new WaitUntil(() => dml.IsAllItemsLoaded);
        GameObject toFocusItem = dml.GetComponentInChildren<ScrollViewDynamicDisplayer>().FocusOnItem(GO => GO.GetComponent<DecorationButtonUI>().itemBase.ItemInfo.Id == targetItemBase.ItemInfo.Id);
        // showing generic arrow
        if (toFocusItem != null)
        {
            // The arrow is parented to the scroll view's transform rather than to the item's
            // button.
            Transform scrollViewTransform = dml.GetComponentInChildren<ScrollViewDynamicDisplayer>(true).transform;
            PointTowardsUIFactory.CreateAnimatedGreenArrow(
                        PointTowardsUIFactory.AnimatedType.Linear,
                        toFocusItem.transform,
                        4,
                        Vector3.zero,
                        Vector3.right * 0.55f,
                        PointTowardsUIBase.DefaultOrientation.Left
                    ).SetAnimationMovementDistance(0.1f).BeChildOf<PointTowardsUIAnimated>(scrollViewTransform);
        }
    }

    private IEnumerator SelectDecorationSubCategory(List<string> categoryNames)
    {
        if (categoryNames == null || categoryNames.Count == 0)
        {
            yield break;
        }
        // Tabs are checked in grid order, and a tab matches when its name ends with any category
        // name; for example, "Chairs" matches tabs named "Chairs" and "ArmChairs", and the first
        // of these in the grid is clicked.
        foreach (Transform child in this.DecorationPanelController.GetComponentInChildren<DecorationTabLoader>().tabsGrid.transform)
        {
            if (categoryNames.Find(category => child.name.EndsWith(category)) != null)
            {
                // One frame passes before the click so the tab grid has updated after the room
                // change.
                yield return new WaitForFrame(1);
                child.GetComponent<TabButton>().unselectedButton.GetComponent<UIButton>().ForceOnClick();
                break;
            }
        }
    }

    /// <summary>
    /// Holds a main and a sub category for the category focus, with Create as a shortcut for
    /// filling both fields.
    /// </summary>
    public class MainSubCategoryPair
    {
        public string mainCategory;
        public string subCategory;

        public MainSubCategoryPair()
        { }

        public static MainSubCategoryPair Create(string mainCategory, string subCategory)
        {
            return new MainSubCategoryPair
            {
                mainCategory = mainCategory,
                subCategory = subCategory
            };
        }
    }
}
