/*
 * Buttons on the visit screen. Going home is refused with a busy tween while the character is
 * busy; otherwise the visited friend id is logged and a room change is requested. Friends opens
 * FriendPopUp.
 */
using FluxCore;
using UnityEngine;

[RequireComponent(typeof (ActivateOnVisit))]
public class VisitMainUI : MonoBehaviour {
	public void BackToHomeButtonClicked() {
		if (ManagerBase<CharacterManager>.Instance.IsCharacterBusy()) {
			TweenHelper.CreateBusyTween();
		} else {
            SingletonComponent<LogManager>.Instance.logAction(1205040, ManagerBase<VisitManager>.Instance.GetActiveFriendId());
			ManagerBase<HouseManager>.Instance.ChangeRoom(string.Empty, RoomType.Room, true, true);
		}
	}

	public void FriendsButtonClicked() {
		ManagerBase<PopUpManager>.Instance.CreatePopUp("FriendPopUp", null);
	}
}
