/*
 * Overrides only ShowGuidance: after closing pop-ups it finds the scene's StoragePanelFocusControl
 * and focuses the decoration named by DecorativeItem.
 */
using UnityEngine;

using com.calnero.core.objective;

public class TaskPlaceXItemYTimes : TaskBase {

	public override void ShowGuidance() {
		// close all popups and open storage
		ManagerBase<PopUpManager>.Instance.CloseAllPopUps();
		Object.FindObjectOfType<StoragePanelFocusControl>().Focus(ManagerBase<StorageManager>.Instance.decorItemCollection.GetDecorationDetailsByName(parameters["DecorativeItem"]));
	}
}
