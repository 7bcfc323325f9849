/*
 * Wardrobe focus routine. After one frame it opens the wardrobe tab, resolves the target string to
 * a customizable item and maps the item to its sub-tab category. It then selects that sub-tab and
 * scrolls to the item, waiting a frame between steps. A non-string target or an unmapped item type
 * logs an error and ends the routine.
 */
using System.Collections;
using UnityEngine;

public class StyleShopWardrobePanelFocusControl : StyleShopPanelFocusBase
{
	protected override IEnumerator FocusRoutine(object target = null)
	{
		yield return new WaitForFrame(1);
		SelectWardrobeCategory();
		string toFocusItemName = target as string;
		if (toFocusItemName == null)
		{
			FluxCore.SingletonComponent<LogManager>.Instance.logError("Unknown target type", FluxCore.LogPriority.Medium);
			yield break;
		}
		CustomizableItem toFocusItem = ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(toFocusItemName);
		string tabCategoryName = GetCustomizableItemCategory(toFocusItem);
		if (string.IsNullOrEmpty(tabCategoryName))
		{
			FluxCore.SingletonComponent<LogManager>.Instance.logError(FluxCore.FluxUtils.stringArrayToString("Unhandled CustomizableItemType: ", toFocusItem.ItemType.ToString()), FluxCore.LogPriority.Medium);
			yield break;
		}
		yield return new WaitForFrame(1);
		GameObject tabGameObject = SelectWardrobeSubCategory(tabCategoryName);
		yield return new WaitForFrame(1);
		FocusOnItem(tabGameObject, toFocusItem.ItemInfo.Name);
  }
}
