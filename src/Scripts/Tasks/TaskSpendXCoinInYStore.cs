/*
 * Accumulates coins spent in the store named by StoreName, which PrepareParameters caches. A
 * callback adds its Amount to Target when its StoreName matches, or on any callback if the
 * parameter is 'Any'. ShowGuidance routes to the decoration panel or the StyleShop scene depending
 * on the store.
 */
using FluxCore;

using System.Collections.Generic;

using com.calnero.core.objective;

public sealed class TaskSpendXCoinInYStore : TaskBase {
	public string storeName;

	public override void PrepareParameters() {
		base.PrepareParameters();
		storeName = GetParameterValueWithKey("StoreName");
	}

	public override void ShowGuidance() {
		switch (storeName) {
			case "store.decoration":
				// Inside the house the panel opens directly. Otherwise, scene parameters are
				// cleared first so only this focus type and input remain when ChangeRoom runs.
				if (ManagerBase<HouseManager>.Instance.IsInHouse(false)) {
					ManagerBase<PopUpManager>.Instance.CloseAllPopUps();
					Util.FindAnchor(UIAnchor.Side.Left).GetComponentInChildren<DecorationPanelFocusControl>().OpenDecorationPanel();
				}
				else {
					ManagerBase<GameManager>.Instance.CleanSceneParameters();

					ManagerBase<GameManager>.Instance.AddSceneParameter("DecorationShopFocusType", typeof(DecorationPanelFocusControl));
					ManagerBase<GameManager>.Instance.AddSceneParameter("DecorationShopFocusInput", "All");
					ManagerBase<HouseManager>.Instance.ChangeRoom(string.Empty, RoomType.Room, false, true);
				}

				break;
			case "store.dressup":
				ManagerBase<GameManager>.Instance.LoadNextScene("StyleShop", true, "DefaultLoading");
				break;
			default:
				SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new string[] { "Unhandled store name given: ", storeName }), LogPriority.Normal, "TaskSpendXCoinInYStore", "ShowGuidance");
				break;
		}
	}

	public override void TaskCallBack(Dictionary<string, string> valueDict) {
		// add Amount to current progress if coin is consumed in specified store
		if (parameters["StoreName"] == "Any" || CheckDictionaryWithLocalValue(valueDict, "StoreName", storeName)) {
			if (valueDict.ContainsKey("Amount")) {
				// int.Parse throws if Amount is not an integer; an Amount of '250' adds 250.
				int spentCoinCount = int.Parse(valueDict["Amount"]);
				ActiveTaskInfo.IncreaseTaskCounter("Target", spentCoinCount);
				RefreshTaskState();
			}
		}
	}

}
