/*
 * PreProcess adds the number of already unlocked rooms of the RoomType parameter to Target, then
 * re-checks state. ShowGuidance passes the room type through scene parameters before ChangeRoom,
 * or opens HousePopUp focused on it when already in the house.
 */
using com.calnero.core.objective;

public class TaskUnlockXRoomTypeYTimes : TaskBase {

	public override void PreProcess() {
		RoomType roomType = Util.ParseEnum<RoomType>(parameters["RoomType"]);
		ActiveTaskInfo.AddTaskCounter("Target", ManagerBase<HouseManager>.Instance.roomInfoCollection.GetUnlockedRoomCount(roomType));
		RefreshTaskState();
	}

	public override void ShowGuidance() {
		ManagerBase<PopUpManager>.Instance.CloseAllPopUps();

		if (!ManagerBase<HouseManager>.Instance.IsInHouse(false)) {
			ManagerBase<GameManager>.Instance.CleanSceneParameters();
			// Passed as the raw string here; the pop-up path gets the parsed enum.
			ManagerBase<GameManager>.Instance.AddSceneParameter("RoomFocusInput", parameters["RoomType"]);
			ManagerBase<HouseManager>.Instance.ChangeRoom(string.Empty, RoomType.Room, false, true);
		}
		else {
			ManagerBase<PopUpManager>.Instance.CreatePopUp("HousePopUp", new PopUpMeta {
				Data = new PopUpDataBase {
					ToFocusComponentType = typeof(HousePopUpRoomNextAvailableFocusControl),
					ToFocusObject = Util.ParseEnum<RoomType>(parameters["RoomType"])
				}
			});
		}
	}
}
