/*
 * Opens the shop category of the style shop and focuses on one customizable item, named by a
 * string target. It looks the item up through the WardrobeManager and derives the item's tab
 * category. It then selects that tab and focuses the item inside it, with one frame waits between
 * the steps.
 */
using System.Collections;
using FluxCore;


using UnityEngine;

/// <summary>
/// Control Shop popup page focuse after clicking or automatically popup
/// </summary>
public class StyleShopMarketPanelFocusControl : StyleShopPanelFocusBase
{
    public StyleShopMarketPanelFocusControl()
    {
    }

    protected override IEnumerator FocusRoutine(object target = null)
    {
        // waiting for other panel to show up (two possibilities: main UI, game menu UI)
        yield return new WaitForFrame(1);
        // The shop category is selected before the target is checked, so even an unknown target
        // type leaves the shop tab selected.
        SelectShopCategory();
        if (target is string)
        {
            CustomizableItem toFocusItem = ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(target as string);
            string tabCategoryName = GetCustomizableItemCategory(toFocusItem);
            // An empty category means the item's type has no tab; the error is logged with that
            // type and the routine stops.
            if (string.IsNullOrEmpty(tabCategoryName))
            {
                SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new string[]{"Unhandled CustomizableItemType: ", toFocusItem.ItemType.ToString()}), LogPriority.C);
                yield break;
            }
            else
            {
                yield return new WaitForFrame(1);
                // The selected tab's GameObject is passed on so that FocusOnItem searches within
                // that tab.
                GameObject tabGameObject = SelectShopSubCategory(tabCategoryName);
                yield return new WaitForFrame(1);
                FocusOnItem(tabGameObject, toFocusItem.ItemInfo.Name);
            }
        }
        else
        {
            SingletonComponent<LogManager>.Instance.logError("Unknown target type", LogPriority.C);
        }
    }
}
