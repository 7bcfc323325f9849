/*
 * Shows the house floor plan as a popup of room and garden buttons and routes a chosen room to the
 * house manager. Start builds the room list, either from the house manager or, in visit mode, as a
 * fixed count of generated entries, then sorts it by level, swaps pairs for the layout, spawns one
 * button per entry into the table and places gardens on fixed anchors. The edit-mode handlers and
 * the button queries all work on the buttons found under roomsTable and gardenRoot at call time,
 * so they see whatever Start created. The close button's tween destroys the popup when it
 * finishes, and show and hide are each logged once.
 */
using FluxCore;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public sealed class HousePopUp : PopUpBase {
  #region Inspector variables
  public UIButton closeButton;
  public GameObject gardenRoot;
  public UILabel houseNameLabel;
  public UITable roomsTable;

  [SerializeField]
  private ConditionalButtonUI editModeController;

  [SerializeField]
  private Transform[] gardenPositions;

  [SerializeField]
  private GameObject gardenTemplate;

  [SerializeField]
  private GameObject houseValuePanel;

  [SerializeField]
  private GameObject roomTemplate;
  #endregion Inspector variables

  #region Non-Inspector variables
  /// <summary>
  /// Builds a filter for buttons whose integer currentState equals the given state; the enum is
  /// cast to int because currentState is compared as an int.
  /// </summary>
  private Func<HousePopUpRoomButtonState, System.Predicate<HousePopUpRoomButtonUI>> IsButtonOfStatePredicateGenerator = roomState => {
    return roomButton => {
      return roomButton.currentState == (int)roomState;
    };
  };

  private Func<RoomType, System.Predicate<HousePopUpRoomButtonUI>> IsRoomOfTypePredicateGenerator = roomType => {
    return roomButton => {
      return roomButton.roomInfo.Type == roomType;
    };
  };

  /// <summary>
  /// Used only in visit mode, as the number of garden entries to generate; the padding loop later
  /// tops the list up to 2, so with the default of 2 it adds nothing.
  /// </summary>
  private int lastUnlockedGarden = 2;

  /// <summary>
  /// Used only in visit mode, as the number of room entries to generate before padding to 9.
  /// </summary>
  private int lastUnlockedRoom = 9;

  /// <summary>
  /// Combines two filters with a short-circuit AND, so predicateB runs only for buttons that pass
  /// predicateA.
  /// </summary>
  private Func<System.Predicate<HousePopUpRoomButtonUI>, Predicate<HousePopUpRoomButtonUI>, Predicate<HousePopUpRoomButtonUI>> MergePredicatesWithAnd = (
    predicateA, predicateB) => {
    return roomButton => {
      return predicateA(roomButton) && predicateB(roomButton);
    };
  };
  #endregion Non-Inspector variables

  /// <summary>
  /// The popup is destroyed before the null check, so it closes even when roomInfo is null and no
  /// room change happens. The third argument is true only outside visit mode.
  /// </summary>
  public void ChangeRoom(RoomInfo roomInfo) {
    DestroyPopup();
    if (roomInfo == null) { SingletonComponent<LogManager>.Instance.logError("roomInfo cannot be null"); return; }
    ManagerBase<HouseManager>.Instance.ChangeRoom(roomInfo.FileName, roomInfo.Type, !ManagerBase<VisitManager>.Instance.IsVisitMode());
  }

  /// <summary>
  /// Entering edit mode hides the house value panel, moves the conditional controller to
  /// CONDITION_1 and switches every current room and garden button to edit mode.
  /// ExitEditModeClicked reverses each of these steps.
  /// </summary>
  public void EditButtonClicked() {
    SingletonComponent<LogManager>.Instance.logAction((int)LogActions.HouseFloorplanEditViewEdit, 0);
    houseValuePanel.SetActive(false);
    editModeController.ChangeState((int)ConditionalButtonUI.CONDITION_TYPE.CONDITION_1);
    GetAllRoomButtons().ForEach(roomButton => {
      roomButton.SetEditMode(true);
    });
  }

  public void ExitEditModeClicked() {
    SingletonComponent<LogManager>.Instance.logAction((int)LogActions.HouseFloorplanEditViewOrder, 0);
    houseValuePanel.SetActive(true);
    editModeController.ChangeState((int)ConditionalButtonUI.CONDITION_TYPE.CONDITION_0);
    GetAllRoomButtons().ForEach(roomButton => {
      roomButton.SetEditMode(false);
    });
  }

  /// <summary>
  /// Table buttons come first and garden buttons after, and only buttons under gardenRoot count as
  /// gardens here.
  /// </summary>
  public List<HousePopUpRoomButtonUI> GetAllRoomButtons() {
    List<HousePopUpRoomButtonUI> roomButtons = new List<HousePopUpRoomButtonUI>(roomsTable.GetComponentsInChildren<HousePopUpRoomButtonUI>());
    roomButtons.AddRange(gardenRoot.GetComponentsInChildren<HousePopUpRoomButtonUI>());
    return roomButtons;
  }

  public List<HousePopUpRoomButtonUI> GetRoomButtons(System.Predicate<HousePopUpRoomButtonUI> predicate) {
    return GetAllRoomButtons().FindAll(predicate);
  }

  public List<HousePopUpRoomButtonUI> GetRoomButtonsByState(HousePopUpRoomButtonState buttonState) {
    return GetRoomButtons(IsButtonOfStatePredicateGenerator(buttonState));
  }

  public List<HousePopUpRoomButtonUI> GetRoomButtonsByType(RoomType roomType) {
    return GetRoomButtons(IsRoomOfTypePredicateGenerator(roomType));
  }

  /// <summary>
  /// Returns buttons of the given type that are also in the Next state; for example, with Garden it
  /// matches only garden buttons whose state is Next.
  /// </summary>
  public List<HousePopUpRoomButtonUI> GetRoomButtonsUnlockedNext(RoomType roomType) {
    return GetRoomButtons(
      MergePredicatesWithAnd(
         IsRoomOfTypePredicateGenerator(roomType),
         IsButtonOfStatePredicateGenerator(HousePopUpRoomButtonState.Next)
      ));
  }

  protected override void SetParent() {
    Util.SetUiParent(gameObject, UIAnchor.Side.Bottom);
  }

  /// <summary>
  /// Picks the room template for Room entries and the garden template for any other type, and names
  /// the new object after the file name. With reverse set, it flips every descendant transform
  /// horizontally by negating its local x scale. The root is skipped so the object's own placement
  /// is unchanged.
  /// </summary>
  private void CreateRoomButton(GameObject parentGO, RoomInfo roomInfo, bool reverse = false) {
    GameObject buttonObject = NGUITools.AddChild(parentGO, roomInfo.Type == RoomType.Room ? roomTemplate : gardenTemplate);
    buttonObject.name = roomInfo.FileName;
    // Setup btn assets
    HousePopUpRoomButtonUI buttonUI = buttonObject.GetComponent<HousePopUpRoomButtonUI>();
    if (buttonUI != null) {
      buttonUI.roomInfo = roomInfo;
    } else {
      Debug.LogError("HousePopUpRoomButtonUI is null");
    }

    if (reverse) {
      foreach (Transform tf in buttonObject.GetComponentsInChildren<Transform>(true)) {
        if (tf != buttonObject.transform) {
          tf.transform.localScale = new Vector3(tf.transform.localScale.x * -1f, tf.transform.localScale.y, tf.transform.localScale.z);
        }
      }
    }
  }

  // Unity Methods
  private void Start() {
    // Init runs before any setup that reads the popup's state.
    Init();

    // Add tween
    closeButton.GetComponent<UIPlayTween>().tweenTarget = gameObject;
    // Add tween callback for delete object later, after tween has finished
    EventDelegate.Add(closeButton.GetComponent<UIPlayTween>().onFinished, DestroyPopup);

    // Falls back to the first UITable among the children when none was assigned in the inspector.
    if (roomsTable == null) {
      roomsTable = gameObject.GetComponentInChildren<UITable>();
    }

    List<RoomInfo> rooms;
    List<RoomInfo> gardenRooms;
    if (ManagerBase<VisitManager>.Instance.IsVisitMode()) {
      string friendId = ManagerBase<VisitManager>.Instance.GetFriendId();
      if (friendId == "0") {
        Debug.LogError("HousePopUp --> FriendId is 0");
      }

      rooms = new List<RoomInfo>();
      // Each generated entry gets the same file name and type, so the buttons are identical apart
      // from their position.
      for (int roomLevel = 0; roomLevel < lastUnlockedRoom; roomLevel++) {
        var testRoom = new RoomInfo();
        testRoom.FileName = "TestMestRoom";
        testRoom.Type = RoomType.Room;
        rooms.Add(testRoom);
      }
      gardenRooms = new List<RoomInfo>();
      for (int gardenLevel = 0; gardenLevel < lastUnlockedGarden; gardenLevel++) {
        var testGarden = new RoomInfo();
        testGarden.FileName = "TestMestGarden";
        testGarden.Type = RoomType.Garden;
        gardenRooms.Add(testGarden);
      }

      // Add not unlocked rooms
      while (rooms.Count < 9) {
        rooms.Add(null);
      }
      while (gardenRooms.Count < 2) {
        gardenRooms.Add(null);
      }
    } else {
      rooms = ManagerBase<HouseManager>.Instance.roomInfoCollection.GetRoomList(RoomType.Room);
      gardenRooms = ManagerBase<HouseManager>.Instance.roomInfoCollection.GetRoomList(RoomType.Garden);
    }

    // Sorting by level fixes the order before the pairwise swap below.
    rooms = rooms.OrderBy(r => r.Level).ToList();

    // Spawn rooms, reverse 3-room columns for the snake-like look
    for (int i = 0; i < rooms.Count; i += 3)
    {
      // The swap exchanges positions i and i+1 in each group of three. For levels 0 to 8 the
      // result is 1,0,2,4,3,5,7,6,8. For 7 rooms, the group at index 6 has no partner, so the loop
      // stops and the last room stays in place.
      if (i + 1 >= rooms.Count)
      {
        // don't tweak rooms counts not divisible by 3
        break;
      }
      // swap i and i+1
      RoomInfo temp = rooms[i + 1];
      rooms[i + 1] = rooms[i];
      rooms[i] = temp;
    }

    foreach (RoomInfo room in rooms) {
      CreateRoomButton(roomsTable.gameObject, room);
    }

    // The table has to be repositioned after all buttons are added, or the new children keep their
    // default placement.
    roomsTable.Reposition();

    int gardenIndex = 0;
    int roomCount = 0;
    // Gardens fill gardenPositions in order. Extra gardens are logged and dropped.
    foreach (var garden in gardenRooms) {
      if (gardenIndex >= gardenPositions.Length) {
        SingletonComponent<LogManager>.Instance.logError("Need more garden positions");
        break;
      }
      // From index Count/2 onward the garden is mirrored. With 2 gardens the second is flipped;
      // with 3 gardens (3/2 = 1) the last two are.
      CreateRoomButton(gardenPositions[gardenIndex].gameObject, garden, roomCount >= gardenRooms.Count / 2);
      roomCount++;
      gardenIndex++;
    }

    houseNameLabel.GetComponent<LocalizedLabelUI>().SetLocalizationTextKey("ui.popup.houseplan.ownername", new string[] { "ownername", ManagerBase<VisitManager>.Instance.GetHouseOwnerName(ManagerBase<VisitManager>.Instance.IsVisitMode()) });

    // Log it!
    SingletonComponent<LogManager>.Instance.logAction((int)LogActions.HouseFloorplanShow, 0);
  }

  /// <summary>
  /// The hide action is logged before the base cleanup runs.
  /// </summary>
  protected override void OnDestroy() {
    SingletonComponent<LogManager>.Instance.logAction((int)LogActions.HouseFloorplanHide, 0);
    base.OnDestroy();
  }
}
