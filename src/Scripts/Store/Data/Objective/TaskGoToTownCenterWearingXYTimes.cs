/*
 * Counts a visit each time the callback's comma-separated CustomizableItemIds contains the id of
 * the WearableItem parameter's item.
 */
using com.calnero.core.objective;
using System.Collections.Generic;
using System.Linq;

public class TaskGoToTownCenterWearingXYTimes : TaskBase {

	public override void TaskCallBack(Dictionary<string, string> valueDict) {

		if (valueDict == null) {
			return;
		}

		if (!valueDict.ContainsKey("CustomizableItemIds")) {
			return;
		}

		CustomizableItem wearableItem = ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(parameters["WearableItem"]);
		if (wearableItem == null) {
			return;
		}

		// Empty entries are dropped and ids match whole, so for id 4, '12,,40' does not count but
		// '12,4' does.
		if (valueDict["CustomizableItemIds"].Split(new string[] {","}, System.StringSplitOptions.RemoveEmptyEntries).Contains(wearableItem.ItemInfo.Id.ToString())) {
			ActiveTaskInfo.IncreaseTaskCounter("Target", 1);
			RefreshTaskState();
		}

	}

}
