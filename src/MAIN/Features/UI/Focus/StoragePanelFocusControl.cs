/*
 * Opens the storage tab of the decoration panel and points an arrow at a stored item in the "All"
 * storage list. ShowFocusOnItemGuide follows the same in-house or scene-parameter pattern as the
 * decoration control, but uses the StorageFocusType and StorageFocusInput keys. FocusRoutine opens
 * the panel, switches to storage, waits two frames and then searches the loader whose name ends
 * with "All". Focus, from the shared base, stops any running focus coroutine before it starts a
 * new one.
 */
using System.Collections;

using FluxCore;

using UnityEngine;

/// <summary>
/// This class focus on certain UI in the Storage Panel by visually playing animation to point at the UI
/// </summary>
public sealed class StoragePanelFocusControl : DecorationStoragePanelFocusBase
{
    public StoragePanelFocusControl()
    {
    }

    /// <summary>
    /// Static method that focus storage panel on storeditem
    /// </summary>
    /// <param name="itemName">Item name must be valid localization name of decorative item card in storage panel</param>
    public static void ShowFocusOnItemGuide(string itemName)
    {
        if (ManagerBase<HouseManager>.Instance.IsInHouse(false))
        {
            ManagerBase<PopUpManager>.Instance.CloseAllPopUps();
            // The looked-up item details are the focus target; FocusRoutine handles them only if
            // they are an ItemBase.
            FindObjectOfType<StoragePanelFocusControl>().Focus(ManagerBase<StorageManager>.Instance.decorItemCollection.GetDecorationDetailsByName(itemName));
        }
        else
        {
            ManagerBase<GameManager>.Instance.CleanSceneParameters();
            ManagerBase<GameManager>.Instance.AddSceneParameter("StorageFocusType", typeof(StoragePanelFocusControl));
            ManagerBase<GameManager>.Instance.AddSceneParameter("StorageFocusInput", ManagerBase<StorageManager>.Instance.decorItemCollection.GetDecorationDetailsByName(itemName));
            // The storage focus input stays stored under the two Storage keys until FocusRoutine
            // removes them.
            ManagerBase<HouseManager>.Instance.ChangeRoom(string.Empty, RoomType.Room, false, true);
        }
    }

    protected override IEnumerator FocusRoutine(object target)
    {
        // The ItemBase branch ends with yield break, so the scene parameters below are removed
        // only after the unsupported-type error.
        if (target is ItemBase)
        {
            ItemBase targetItemBase = target as ItemBase;
            OpenDecorationPanel();
            // GoToStorage runs after the panel is opened, because it checks that the storage tab
            // is active and enabled.
            GoToStorage();
            // The two frame wait lets the storage list appear before its scroll view is searched.
            yield return new WaitForFrame(2);
            FocusOnStorageItemInScrollView(targetItemBase, "All");
            yield break;
        }
        else
        {
            SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new string[]{"Given focus target is of unsupported type: ", target.GetType().ToString()}), LogPriority.C);
        }
        ManagerBase<GameManager>.Instance.RemoveSceneParameter("StorageFocusType");
        ManagerBase<GameManager>.Instance.RemoveSceneParameter("StorageFocusInput");
    }

    private void FocusOnStorageItemInScrollView(ItemBase targetItemBase, string subCategoryName)
    {
        // Inactive loaders are included, and a loader matches when its name ends with the sub
        // category, so "All" matches a loader named "Storage_All".
        foreach (StorageMenuLoader storageMenuLoader in this.DecorationPanelController.GetComponentsInChildren<StorageMenuLoader>(true))
        {
            //Go through all StorageItemLoader until we find the one storing all the tiems
            if (!storageMenuLoader.name.EndsWith(subCategoryName))
            {
                continue;
            }
            // The item is matched by item id, not by name, so the arrow points to the card of the
            // exact stored item.
            GameObject storageButtonUIGO = storageMenuLoader.GetComponentInChildren<ScrollViewDynamicDisplayer>(true)
                .FocusOnItem(GO => GO.GetComponent<StorageButtonUI>().GetItemBase().ItemInfo.Id == targetItemBase.ItemInfo.Id);
            // showing generic arrow
            if (storageButtonUIGO != null)
            {
                Transform scrollViewTransform = storageMenuLoader.GetComponentInChildren<ScrollViewDynamicDisplayer>(true).transform;
                PointTowardsUIFactory.CreateAnimatedGreenArrow(
                            PointTowardsUIFactory.AnimatedType.Linear,
                            storageButtonUIGO.transform,
                            4,
                            Vector3.right * 0.70000005f,
                            Vector3.right * 0.55f,
                            PointTowardsUIBase.DefaultOrientation.Left
                        ).SetAnimationMovementDistance(0.1f).BeChildOf<PointTowardsUIAnimated>(scrollViewTransform);
            }
            else
            {
                SingletonComponent<LogManager>.Instance.logError("Item not found in scrollview", LogPriority.C);
            }
            // Only the first matching loader is tried; if the item is not in it, the error is
            // logged and no other loader is searched.
            break;
        }
    }

    [ContextMenu("Go To Storage")]
    private void GoToStorage()
    {
        // The tabs are reset first, so the storage tab click starts from the default state.
        GoToDefaultState();
        TabButton storageTabButton = DecorationPanelController.storageTabButton.GetComponent<TabButton>();
        // If the storage tab is missing or not active and enabled, the panel stays in its default
        // state.
        if (storageTabButton != null && storageTabButton.isActiveAndEnabled)
        {
            storageTabButton.unselectedButton.GetComponentInChildren<UIButton>().ForceOnClick();
            storageTabButton.unselectedButton.GetComponentInChildren<UIPlayTween>().Play(true);
        }
    }

    /// <summary>
    /// Picks the first storage tab, in grid order, whose name ends with the given sub category,
    /// with a one frame wait before the search and another before the click.
    /// </summary>
    private IEnumerator SelectStoragerSubCategory(string subCategoryName)
    {
        yield return new WaitForFrame(1);
        foreach (Transform child in DecorationPanelController.GetComponentInChildren<StorageTabLoader>().tabsGrid.transform)
        {
            if (child.name.EndsWith(subCategoryName))
            {
                yield return new WaitForFrame(1);
                child.GetComponent<TabButton>().unselectedButton.GetComponent<UIButton>().ForceOnClick();
                break;
            }
        }
    }
}
