/*
 * Overrides only ShowGuidance. It closes pop-ups and opens FriendPopUp with
 * FriendPopUpGiftFocusControl and no focus object.
 */
using com.calnero.core.objective;

public class TaskSendGiftXTimes : TaskBase {

	public override void ShowGuidance() {
		// close all popups and open friend popup
		ManagerBase<PopUpManager>.Instance.CloseAllPopUps();

		ManagerBase<PopUpManager>.Instance.CreatePopUp("FriendPopUp", new PopUpMeta {
			Data = new PopUpDataBase {
				ToFocusComponentType = typeof(FriendPopUpGiftFocusControl)
			}
		});
	}

}
