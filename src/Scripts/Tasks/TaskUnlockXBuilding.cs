/*
 * Overrides only ShowGuidance. It closes pop-ups and opens the town map focused on the building
 * named by the BuildingName parameter, with AutoHideUi false.
 */
using com.calnero.core.objective;

public class TaskUnlockXBuilding : TaskBase {

	public override void ShowGuidance() {
		// close all popups and open town map
		ManagerBase<PopUpManager>.Instance.CloseAllPopUps();

		ManagerBase<PopUpManager>.Instance.CreatePopUp("TownMapPopUp", new PopUpMeta {
			AutoHideUi = false,
			Data = new PopUpDataBase {
				ToFocusComponentType = typeof(TownMapPopUpBuildingFocusControl),
				ToFocusObject = parameters["BuildingName"]
			}
		});
	}
}
