using com.calnero.core.objective;

public class TaskUseXPotionYTimes : TaskBase {

	public override void ShowGuidance() {

		// close all popups and open collection popup with collectible focusing
		ManagerBase<PopUpManager>.Instance.CloseAllPopUps();

		// The potion is looked up by the PotionName parameter and focused through the booster
		// focus control.
		ManagerBase<PopUpManager>.Instance.CreatePopUp("CollectionPopUp", new PopUpMeta {
			Data = new PopUpDataBase {
				ToFocusComponentType = typeof(CollectionPopUpBoosterFocusControl),
				ToFocusObject = ManagerBase<CollectibleItemManager>.Instance.GetItem(parameters["PotionName"])
			}
		});
	}
}
