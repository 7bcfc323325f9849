/*
 * PreProcess checks once whether storage already holds the DecorativeItem, so Target starts at 0
 * or 1 before RefreshTaskState. No guidance is offered.
 */
using com.calnero.core.objective;


public class TaskPutXIntoInventory: TaskBase {

	public override void PreProcess() {
		ActiveTaskInfo.AddTaskCounter("Target", 0);
		string itemName = ActiveTaskInfo.TaskInfo.TaskParameters.Find(p => p.Key == "DecorativeItem").Value;
		if (ManagerBase<StorageManager>.Instance.FindInStorageWithName(itemName) != null) {
			ActiveTaskInfo.IncreaseTaskCounter("Target", 1);
		}

		RefreshTaskState();
	}

	public override void ShowGuidance() {
		// for now show guidance is not implemented for this
	}
}
