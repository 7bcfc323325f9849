/*
 * Overrides only ShowGuidance. It closes pop-ups and opens the town map focused on the 'funcenter'
 * building, with AutoHideUi false.
 */
using com.calnero.core.objective;

public class TaskUnlockXMinigame : TaskBase {

	public override void ShowGuidance() {
		// close all popus and open town map
		ManagerBase<PopUpManager>.Instance.CloseAllPopUps();

		ManagerBase<PopUpManager>.Instance.CreatePopUp("TownMapPopUp", new PopUpMeta {
			AutoHideUi = false,
			Data = new PopUpDataBase {
				ToFocusComponentType = typeof(TownMapPopUpBuildingFocusControl),
				ToFocusObject = "funcenter"
			}
		});
	}
}
