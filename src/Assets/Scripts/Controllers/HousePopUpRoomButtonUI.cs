using FluxCore;
using UnityEngine;

/// <summary>
/// A room (or garden) of the house plan. Its conditional groups follow HousePopUpRoomButtonState: an unlocked room
/// takes the player there, the next room to unlock opens its unlock pop-up, the later ones are shown locked. In edit
/// mode an unlocked room shows the field that renames it.
/// </summary>
public class HousePopUpRoomButtonUI : ConditionalButtonUI
{
    public RoomInfo roomInfo;

    // Shown in edit mode on unlocked rooms: the rename field.
    public GameObject editModeGroup;
    public UIInput nameInput;

    private bool isEditMode;

    public void SetEditMode(bool isEditing)
    {
        isEditMode = isEditing;
        RefreshEditGroup();
    }

    /// <summary>
    /// Finds whether the room is unlocked, the next one of its type to unlock, or locked, and shows it so.
    /// </summary>
    public void RefreshState()
    {
        HousePopUpRoomButtonState state;
        if (roomInfo == null)
        {
            state = HousePopUpRoomButtonState.Locked;
        }
        else if (ManagerBase<VisitManager>.Instance.IsVisitMode()
                 || ManagerBase<HouseManager>.Instance.IsRoomUnlocked(roomInfo))
        {
            // a visited house shows only the rooms its owner has unlocked
            state = HousePopUpRoomButtonState.Unlocked;
        }
        else if (IsNextToUnlock())
        {
            state = HousePopUpRoomButtonState.Next;
        }
        else
        {
            state = HousePopUpRoomButtonState.Locked;
        }

        ChangeState((int)state);
        RefreshEditGroup();
    }

    /// <summary>
    /// Clicked: go to the unlocked room, or offer to unlock the next one.
    /// </summary>
    public void OnRoomClicked()
    {
        if (roomInfo == null || isEditMode)
        {
            return;
        }

        if (currentState == (int)HousePopUpRoomButtonState.Unlocked)
        {
            HousePopUp housePopUp = GetComponentInParent<HousePopUp>();
            if (housePopUp != null)
            {
                housePopUp.ChangeRoom(roomInfo);
            }
        }
        else if (currentState == (int)HousePopUpRoomButtonState.Next)
        {
            ManagerBase<PopUpManager>.Instance.CreatePopUp(PrefabConstants.POPUP_UNLOCK_ROOM,
                new PopUpMeta { Data = new UnlockRoomPopUp.PopUpData { RoomInformation = roomInfo } });
        }
    }

    /// <summary>
    /// The rename field was submitted: the room takes the new name.
    /// </summary>
    public void OnNameSubmitted()
    {
        if (roomInfo == null || nameInput == null || string.IsNullOrEmpty(nameInput.value.Trim()))
        {
            return;
        }
        ManagerBase<HouseManager>.Instance.ChangeRoomName(roomInfo, nameInput.value.Trim());
    }

    private bool IsNextToUnlock()
    {
        RoomInfo next = roomInfo.Type == RoomType.Garden
            ? ManagerBase<HouseManager>.Instance.GetNextLockedGardenRoom()
            : ManagerBase<HouseManager>.Instance.GetNextLockedNormalRoom();
        return next != null && next.FileName == roomInfo.FileName;
    }

    private void RefreshEditGroup()
    {
        if (editModeGroup != null)
        {
            editModeGroup.SetActive(isEditMode && currentState == (int)HousePopUpRoomButtonState.Unlocked);
        }
    }

    private void Start()
    {
        Init();
        if (nameInput != null)
        {
            EventDelegate.Add(nameInput.onSubmit, OnNameSubmitted);
        }
        RefreshState();
    }
}
