/*
 * Marks the task completed once the player holds at least TargetQuantity of the collectible named
 * by DropName, and guides by opening the collection pop-up focused on that item.
 */
using FluxCore.Social;


using com.calnero.core.objective;

public class TaskHaveATotalOfXYDrop : TaskBase {

	public override void RefreshTaskState() {
		string dropName = parameters["DropName"];
		int currentHave = ManagerBase<CollectibleItemManager>.Instance.GetPlayerItemQuantity(dropName);
		// Only ever promotes the state to COMPLETED; nothing here resets it if the quantity later
		// falls.
		if (currentHave >= TargetQuantity) {
			ActiveTaskInfo.State = TaskState.COMPLETED;
		}
	}

	public override void ShowGuidance() {
		ManagerBase<PopUpManager>.Instance.CloseAllPopUps();

		ManagerBase<PopUpManager>.Instance.CreatePopUp("CollectionPopUp", new PopUpMeta {
			Data = new PopUpDataBase {
				ToFocusComponentType = typeof(CollectionPopUpCollectibleFocusControl),
				ToFocusObject = ManagerBase<CollectibleItemManager>.Instance.GetItem(parameters["DropName"])
			}
		});
	}

}
