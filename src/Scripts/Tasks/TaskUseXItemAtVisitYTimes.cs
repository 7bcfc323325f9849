/*
 * Overrides only ShowGuidance, which closes pop-ups and opens FriendPopUp with no focus data.
 */
using com.calnero.core.objective;

public class TaskUseXItemAtVisitYTimes : TaskBase {
	
	public override void ShowGuidance() {
		ManagerBase<PopUpManager>.Instance.CloseAllPopUps();
		ManagerBase<PopUpManager>.Instance.CreatePopUp("FriendPopUp");
	}
}
