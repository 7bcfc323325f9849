/*
 * Gives progress 1 once the ItemName item from the StoreName store has its requirements met.
 * PreProcess looks the item up in the decoration collection or the wardrobe, checks its
 * Requirements once and re-runs RefreshTaskState. ShowGuidance sends the player to that store with
 * the item focused. It opens the panel directly when already in the house, and otherwise sets
 * scene parameters before a scene or room change.
 */
using com.calnero.core.objective;

using FluxCore;

public class TaskUnlockXFromYStore : TaskBase {

	public override void PreProcess() {
		// Created at 0 first, so the counter exists even when the item is missing or still locked.
		ActiveTaskInfo.AddTaskCounter("Target", 0);
		string storeName = ActiveTaskInfo.TaskInfo.TaskParameters.Find(p => p.Key == "StoreName").Value;
		string itemName = ActiveTaskInfo.TaskInfo.TaskParameters.Find(p => p.Key == "ItemName").Value;
		ItemInfo itemInfo = null;

		// Store names other than these two leave itemInfo null and end in the error log below.
		switch (storeName) {
			case "store.decoration":
				Decoration targetItem = ManagerBase<StorageManager>.Instance.decorItemCollection.DecorationList.Find(element => element.ItemInfo.Name == itemName);
				if (targetItem != null) {
					itemInfo = targetItem.ItemInfo;
				}

				break;
			case "store.dressup":
				CustomizableItem customizableItem = ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(itemName);
				if (customizableItem != null) {
					itemInfo = customizableItem.ItemInfo;
				}

				break;
		}

		if (itemInfo != null) {
			if (itemInfo.Requirements.CheckRequirements()) {
				ActiveTaskInfo.IncreaseTaskCounter("Target", 1);
			}
		}
		else {
			UnityEngine.Debug.LogError(itemName + " not found in Store " + storeName);
		}

		RefreshTaskState();
	}

	public override void ShowGuidance() {
		string storeName = ActiveTaskInfo.TaskInfo.TaskParameters.Find(p => p.Key == "StoreName").Value;
		string itemName = ActiveTaskInfo.TaskInfo.TaskParameters.Find(p => p.Key == "ItemName").Value;

		switch (storeName) {
			case "store.decoration":
				if (ManagerBase<HouseManager>.Instance.IsInHouse(false)) {
					ManagerBase<PopUpManager>.Instance.CloseAllPopUps();
					UnityEngine.Object.FindObjectOfType<DecorationPanelFocusControl>().Focus(ManagerBase<StorageManager>.Instance.decorItemCollection.GetDecorationDetailsByName(itemName));
				}
				else {
					// Cleared first so only this focus type and decoration remain when ChangeRoom
					// runs.
					ManagerBase<GameManager>.Instance.CleanSceneParameters();
					ManagerBase<GameManager>.Instance.AddSceneParameter("DecorationShopFocusType", typeof(DecorationPanelFocusControl));
					ManagerBase<GameManager>.Instance.AddSceneParameter("DecorationShopFocusInput", ManagerBase<StorageManager>.Instance.decorItemCollection.GetDecorationDetailsByName(itemName));
					ManagerBase<HouseManager>.Instance.ChangeRoom(string.Empty, RoomType.Room, false, true);
				}

				break;
			case "store.dressup":
				// Unlike the decoration path, the raw item name is passed as the focus input.
				ManagerBase<GameManager>.Instance.CleanSceneParameters();
				ManagerBase<GameManager>.Instance.AddSceneParameter("StyleShopFocusType", typeof(StyleShopMarketPanelFocusControl));
				ManagerBase<GameManager>.Instance.AddSceneParameter("StyleShopFocusInput", itemName);
				ManagerBase<GameManager>.Instance.LoadNextScene("StyleShop", false, "DefaultLoading");
				break;
			default:
				SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new string[] { "Unhandled store name: ", storeName }), LogPriority.Normal, "TaskUnlockXFromYStore", "ShowGuidance");
				break;
		}
	}
}
