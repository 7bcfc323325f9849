/*
 * Keeps the player's house. It loads room and surprise-item definitions from asset bundles and
 * tracks which rooms are unlocked. It moves room state between the live RoomController in the
 * scene and the per-room data synced through DataManager. It also indexes every owned decoration
 * instance by item id, including items in storage and skill items reserved in still-locked rooms.
 * Events tell subscribers when a room unlocks, is renamed or becomes active, or when owned
 * decorations change. Surprise items are spread over unlocked rooms up to a spawn limit, counted
 * in PlayerPrefs when collected, and reset by TimeManager timers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FluxCore;
using FluxCore.DataGenerator;
using com.calnero.managers;
using com.calnero.tracer;
using UnityEngine;
using Object = UnityEngine.Object;

public sealed class HouseManager : ManagerBase<HouseManager>, ITimeRegister
{
    /// <summary>
    /// Filled asynchronously by InitializeManager and sorted there by Id. Every room lookup in this
    /// class goes through it, so it must not be read before that coroutine has passed its load
    /// wait.
    /// </summary>
    public RoomInfoCollection roomInfoCollection;
    /// <summary>
    /// File name of the starting active room, the fallback when ChangeRoom gets an empty name, and
    /// the room unlocked on first install.
    /// </summary>
    private const string DEFAULT_ROOM = "Room1";
    /// <summary>
    /// Source of unique generated ids for owned item instances. It is restored from PlayerPrefs key
    /// "GeneratedIdCounter" and raised by PrepareOwnedDecorations to at least the highest id
    /// already in use.
    /// </summary>
    private int generatedIdCounter;

    /// <summary>
    /// Room data for every unlocked room, not only the displayed one. It is used for house-wide
    /// decoration lookups, for the owned index and as the pool for surprise-item placement.
    /// </summary>
    public List<Room> activeRooms = new List<Room>();
    /// <summary>
    /// Pending-edit list, emptied by RevertRoomToLastSavedState.
    /// </summary>
    public List<DecorationItemController> invalidDecorList = new List<DecorationItemController>();
    /// <summary>
    /// Item id to the generated ids of every owned instance: top-level and slot-nested decorations
    /// of unlocked rooms, storage elements, and one synthetic entry per room floor and wall tile. A
    /// key is removed once its list becomes empty.
    /// </summary>
    public Dictionary<int, List<string>> ownedDecorations = new Dictionary<int, List<string>>();
    /// <summary>
    /// Cleared after every decoration save and on revert.
    /// </summary>
    public List<DecorationItemController> unboughtDecorationItems = new List<DecorationItemController>();
    /// <summary>
    /// Storage elements taken out during the current edit; a revert puts them back into storage and
    /// a successful save forgets them.
    /// </summary>
    public List<StorageElement> unplacedStorageElements = new List<StorageElement>();
    /// <summary>
    /// Storage elements added during the current edit; a revert removes them from storage again and
    /// a successful save forgets them.
    /// </summary>
    public List<StorageElement> unsavedStorageElements = new List<StorageElement>();

    /// <summary>
    /// Item id to the number of skill-item instances placed in rooms that are still locked.
    /// GetItemQuantity adds these to the owned count, and UnlockRoom subtracts a room's share once
    /// it is unlocked.
    /// </summary>
    private Dictionary<int, int> reservedItems = new Dictionary<int, int>();

    /// <summary>
    /// Room file name to the per-type count of surprise items assigned to that room and not yet
    /// collected. It uses an ordinal comparer so names must match exactly. It is kept only in
    /// memory and rebuilt by DistributeAllSurpriseItems on each start.
    /// </summary>
    private Dictionary<string, Dictionary<SurpriseItemType, int>> supriseItemDistribution =
        new Dictionary<string, Dictionary<SurpriseItemType, int>>(StringComparer.Ordinal);

    /// <summary>
    /// Per type, how many surprise items were collected since its timer last fired. It mirrors the
    /// PlayerPrefs keys "SurpriseItem" plus the type name.
    /// </summary>
    private Dictionary<SurpriseItemType, int> surpriseItemCollected = new Dictionary<SurpriseItemType, int>();
    private List<SurpriseItem> surpriseItems = new List<SurpriseItem>();
    /// <summary>
    /// Every SurpriseItemType enum value, filled in Start. It is used to key timers, to restore
    /// collected counts and to run distribution.
    /// </summary>
    private List<SurpriseItemType> surpriseItemTypes = new List<SurpriseItemType>();

    // parameter is active room info
    public event Action<RoomInfo> ActiveRoomChanged;

    // parameters are ownedId, generatedId and bought(true) or removed (false)
    public event Action<int, int, bool> OwnedDecorationRefreshed;

    // parameters are RoomFilename and DisplayName
    public event Action<string, string> RoomNameChanged;

    // parameter is unlocked room info
    public event Action<RoomInfo> RoomUnlocked;

    /// <summary>
    /// Scene controller of the displayed room, assigned from outside; many methods check it for
    /// null before using it.
    /// </summary>
    public RoomController activeRoomController { get; set; }
    /// <summary>
    /// Room the house expects to show. ChangeRoom sets it before the scene loads so that RoomLoaded
    /// sees the target room.
    /// </summary>
    public string ActiveRoomFilename { get; set; }

    private void Start()
    {
        // surpriseItemTypes is filled after Init; InitializeManager, CheckExistingObjects and
        // DistributeAllSurpriseItems all iterate it.
        Init();

        foreach (SurpriseItemType type in Enum.GetValues(typeof(SurpriseItemType)))
        {
            surpriseItemTypes.Add(type);
        }
    }

    public override IEnumerator InitializeManager()
    {
        ActiveRoomFilename = DEFAULT_ROOM;

        // Counts the outstanding bundle loads. Each callback decrements it, and the WaitUntil
        // below resumes only when both have run.
        var requestCounter = 2;
        AssetBundleManager.Instance.LoadCollectionAsyncFromXml<RoomInfoCollection>("Rooms", loadedRoomInfoCollection =>
        {
            requestCounter--;
            roomInfoCollection = loadedRoomInfoCollection;
        });

        AssetBundleManager.Instance.LoadCollectionAsyncFromXml<SurpriseItemCollection>("SurpriseItems", itemCollection =>
        {
            requestCounter--;
            surpriseItems = itemCollection.SurpriseItems;
        });

        yield return new WaitUntil(() => requestCounter == 0);

        // Only the log lines are guarded here; the statements after it read roomInfoCollection
        // directly.
        if (roomInfoCollection != null)
        {
            LogManager.Instance.log(roomInfoCollection.GetRoomList(RoomType.Room).Count + " Room Loaded");
            LogManager.Instance.log(roomInfoCollection.GetRoomList(RoomType.Garden).Count + " Garden Loaded");
        }

        // Sorting by Id makes the later loops over RoomInfos, such as reserved-item collection and
        // LoadActiveRooms, visit rooms in ascending Id order.
        roomInfoCollection.RoomInfos.Sort((r1,r2) => r1.Id.CompareTo(r2.Id));
        // The stored counter is restored before PrepareOwnedDecorations compares it with the ids
        // already in use.
        generatedIdCounter = PlayerPrefs.GetInt("GeneratedIdCounter", 0);
        // GetReservedItems and PrepareOwnedDecorations read StorageManager's item collections and
        // storage, so they must wait until it is active.
        yield return StorageManager.WaitForActivation(null);
        // This local list hides the reservedItems field. It gathers the skill items of every
        // locked room and hands them to AddToReservedItems, which counts each occurrence once.
        var reservedItems = new List<int>();
        foreach (var info in roomInfoCollection.RoomInfos)
        {
            if (!IsRoomUnlocked(info))
            {
                reservedItems.AddRange(GetReservedItems(info.FileName));
            }
        }

        AddToReservedItems(reservedItems);

        // Active rooms are loaded before the first-install unlock. UnlockRoom then adds the
        // default room itself and rebuilds the owned index.
        LoadActiveRooms();

        if (GameManager.Instance.IsFirstInstall())
        {
            // On first install the default room is unlocked, with 10290 passed as the reason id.
            // UnlockRoom returns false without side effects if the room is already unlocked.
            UnlockRoom(roomInfoCollection.GetRoomByFileName(DEFAULT_ROOM), 10290);
        }

        // The owned index is built after activeRooms is final, because it walks those rooms and
        // storage.
        PrepareOwnedDecorations();

        // Restores collected counts from PlayerPrefs. Types without a saved key stay out of the
        // dictionary and are treated as zero collected.
        foreach (SurpriseItemType type in surpriseItemTypes)
        {
            if (PlayerPrefs.HasKey("SurpriseItem" + type.ToString()))
            {
                surpriseItemCollected.Add(type, PlayerPrefs.GetInt("SurpriseItem" + type.ToString()));
            }
        }

        // Distribution needs activeRooms and the restored collected counts, which is why it comes
        // after both.
        DistributeAllSurpriseItems();

        // Surprise timers are registered only once TimeManager is active.
        StartCoroutine(BaseManager<TimeManager>.WaitForActivation(CheckExistingObjects));

        SetManagerReady();
    }

    public override void InitializeRequiredBundles()
    {
        // These names match the two bundles loaded in InitializeManager.
        prioritizedBundles.Add("Rooms");
        prioritizedBundles.Add("SurpriseItems");
    }

    /// <summary>
    /// Does nothing until the manager is ready; otherwise it performs a non-forced SaveRoom.
    /// </summary>
    public override void Save()
    {
        if (!IsReady())
        {
            return;
        }

        SaveRoom();
    }

    /// <summary>
    /// A subscriber may implement several room interfaces, and each matching event is subscribed.
    /// Calling twice subscribes twice, and each RemoveDelegate call removes one subscription.
    /// </summary>
    public void AddDelegate(IRoomSubscriber subscriber)
    {
        if (subscriber == null)
        {
            return;
        }

        if (subscriber is IRoomUnlockSubscriber)
        {
            this.RoomUnlocked += ((IRoomUnlockSubscriber)subscriber).OnRoomUnlocked;
        }

        if (subscriber is IRoomNameSubscriber)
        {
            this.RoomNameChanged += ((IRoomNameSubscriber)subscriber).OnRoomNameChange;
        }

        if (subscriber is IActiveRoomChangeSubscriber)
        {
            this.ActiveRoomChanged += ((IActiveRoomChangeSubscriber)subscriber).OnActiveRoomChange;
        }
    }

    public void AddDelegate(IOwnedDecorationSubscriber ownedSubscriber)
    {
        if (ownedSubscriber != null)
        {
            this.OwnedDecorationRefreshed += ownedSubscriber.OwnedDecorationRefreshed;
        }
    }

    public void RemoveDelegate(IRoomSubscriber subscriber)
    {
        if (subscriber == null)
        {
            return;
        }

        if (subscriber is IRoomUnlockSubscriber)
        {
            this.RoomUnlocked -= ((IRoomUnlockSubscriber)subscriber).OnRoomUnlocked;
        }

        if (subscriber is IRoomNameSubscriber)
        {
            this.RoomNameChanged -= ((IRoomNameSubscriber)subscriber).OnRoomNameChange;
        }

        if (subscriber is IActiveRoomChangeSubscriber)
        {
            this.ActiveRoomChanged -= ((IActiveRoomChangeSubscriber)subscriber).OnActiveRoomChange;
        }
    }

    public void RemoveDelegate(IOwnedDecorationSubscriber ownedSubscriber)
    {
        if (ownedSubscriber != null)
        {
            this.OwnedDecorationRefreshed -= ownedSubscriber.OwnedDecorationRefreshed;
        }
    }

    /// <summary>
    /// An empty name means the default room. A reload happens only when the target differs from the
    /// active room or the current scene is not the house, for example in visit mode or another
    /// scene.
    /// </summary>
    public void ChangeRoom(string nextRoomName = "",
                            RoomType roomType = RoomType.Room,
                            bool cleanSceneParams = true,
                            bool ignoreFastSwitch = true)
    {
        if (nextRoomName == string.Empty)
        {
            nextRoomName = DEFAULT_ROOM;
        }

        if (ActiveRoomFilename != nextRoomName || !IsInHouse())
        {
            GameManager.Instance.LoadingAppear();

            // The previous name is kept because the fast-switch decision depends on the type of
            // the room being left.
            string previousRoomName = ActiveRoomFilename;
            ActiveRoomFilename = nextRoomName;

            // A fast switch reuses the current scene and resets the controller instead of loading
            // a scene. It needs ignoreFastSwitch to be false and the previous room to have the
            // same type as the target.
            if (!ignoreFastSwitch && IsFastSwitchAvailable(previousRoomName, roomType))
            {
                StartCoroutine(FastSwitchRoutine(nextRoomName, roomType));
            }
            else
            {
                // Otherwise the scene is chosen only by roomType: "3DRoom" for rooms and "Garden"
                // for anything else.
                if (roomType == RoomType.Room)
                {
                    GameManager.Instance.LoadNextScene("3DRoom", cleanSceneParams);
                }
                else
                {
                    GameManager.Instance.LoadNextScene("Garden", cleanSceneParams);
                }
            }
        }
    }

    /// <summary>
    /// Works only with a loaded room and outside visit mode. The name is read from the stored room
    /// data by file name, an unchanged name returns early, and otherwise the change is logged,
    /// announced through RoomNameChanged and persisted.
    /// </summary>
    public void ChangeRoomName(RoomInfo roomInfo, string newDisplayName)
    {
        if (activeRoomController != null && !VisitManager.Instance.IsVisitMode())
        {
            var room = GetRoomData(roomInfo.FileName);

            if (room.DisplayName == newDisplayName)
            {
                return;
            }

            room.DisplayName = newDisplayName;

            LogManager.Instance.logAction(4301000, roomInfo.Id, new Dictionary<string, object> {{"displayName", newDisplayName}});
            if (RoomNameChanged != null)
            {
                RoomNameChanged(roomInfo.FileName, newDisplayName);
            }

            SaveFluxData(room);
        }
    }

    /// <summary>
    /// Searches activeRooms in list order and returns the first match, or null when no unlocked
    /// room holds that generated id.
    /// </summary>
    public DecorationItem FindDecorationItemInHouse(int generatedDecorationId)
    {
        DecorationItem item = null;
        foreach (var room in activeRooms)
        {
            item = room.FindDecorationItem(generatedDecorationId);
            if (item != null)
            {
                break;
            }
        }

        return item;
    }

    public BackgroundGenerator GetBackgroundGenerator(TiledItemType tiledType)
    {
        return activeRoomController != null ? activeRoomController.GetBackgroundGenerator(tiledType) : null;
    }

    public RoomInfo GetNextLockedGardenRoom()
    {
        return roomInfoCollection.GetNextRoom(RoomType.Garden);
    }

    public RoomInfo GetNextLockedNormalRoom()
    {
        return roomInfoCollection.GetNextRoom(RoomType.Room);
    }

    public Room GetRoomData(string fileName)
    {
        return SingletonComponent<DataManager>.Instance
            .GetFluxData<FluxRoomData>(fileName)
            .ConvertFluxRoomDataToRoom(fileName);
    }

    /// <summary>
    /// True for the "3DRoom" scene, and for "Garden" unless excludeGarden is set. It is always
    /// false when the current scene history is in visit mode.
    /// </summary>
    public bool IsInHouse(bool excludeGarden = false)
    {
        SceneHistory currentSceneHistory = GameManager.Instance.GetCurrentSceneHistory();
        bool inHouse = false;

        if (!currentSceneHistory.IsVisitMode())
        {
            inHouse |= currentSceneHistory.SceneName == "3DRoom";
            inHouse |= !excludeGarden && currentSceneHistory.SceneName == "Garden";
        }

        return inHouse;
    }

    /// <summary>
    /// A room counts as unlocked when its file name is a key in the Common data's UnlockedRooms. A
    /// null info is logged and reported as locked.
    /// </summary>
    public bool IsRoomUnlocked(RoomInfo aRoomInfo)
    {
        if (aRoomInfo == null)
        {
            LogManager.Instance.logError("Given RoomInfo is null");
            return false;
        }

        FluxCommonData commonData = DataManager.Instance.GetFluxData<FluxCommonData>("Common");
        return commonData.UnlockedRooms.ContainsKey(aRoomInfo.FileName);
    }

    /// <summary>
    /// Reloads the persisted data into the controller and reverts it. It then undoes storage
    /// changes from the edit: elements added are removed, and elements taken out are added back.
    /// Finally every pending list is cleared.
    /// </summary>
    public void RevertRoomToLastSavedState()
    {
        if (!VisitManager.Instance.IsVisitMode())
        {
            if (activeRoomController != null)
            {
                LoadFluxData(activeRoomController);
                activeRoomController.RevertToLastSavedState();
            }

            foreach (var element in unsavedStorageElements)
            {
                StorageManager.Instance.RemoveElementFromStorage(element);
            }

            foreach (var element in unplacedStorageElements)
            {
                StorageManager.Instance.AddElementToStorage(element);
            }

            unplacedStorageElements.Clear();
            unsavedStorageElements.Clear();
            unboughtDecorationItems.Clear();
            invalidDecorList.Clear();
        }
    }

    /// <summary>
    /// Called when a RoomController finishes loading. It places the surprise items assigned to the
    /// active room through activeRoomController rather than the argument, logs the entry with an
    /// action id chosen by visit state, and raises ActiveRoomChanged.
    /// </summary>
    public void RoomLoaded(RoomController controller)
    {
        if (string.IsNullOrEmpty(ActiveRoomFilename) && ActiveRoomFilename != controller.roomName)
        {
            LogManager.Instance.logError("RoomController loaded different room than expected");
            return;
        }

        if (supriseItemDistribution.ContainsKey(ActiveRoomFilename))
        {
            activeRoomController.GenerateSurpriseItems(supriseItemDistribution[ActiveRoomFilename]);
        }

        var roomInfo = roomInfoCollection.GetRoomByFileName(ActiveRoomFilename);
        if (VisitManager.Instance.IsVisitMode())
        {
            LogManager.Instance.logAction(1205020, VisitManager.Instance.GetActiveFriendId());
        }
        else if (VisitManager.Instance.IsCameFromVisit())
        {
            LogManager.Instance.logAction(1205050, VisitManager.Instance.GetActiveFriendId());
        }
        else
        {
            LogManager.Instance.logAction(4100000, roomInfo.Id);
        }

        if (ActiveRoomChanged != null)
        {
            ActiveRoomChanged(roomInfo);
        }
    }

    /// <summary>
    /// Runs outside visit mode, and only in the Decoration game state unless forceSave is set. The
    /// decoration and store UIs are destroyed first, even when the room turns out not to be ready.
    /// </summary>
    public void SaveRoom(bool forceSave = false)
    {
        if (!VisitManager.Instance.IsVisitMode())
        {
            if (forceSave || GameManager.Instance.GameState == GameStateKeys.Decoration)
            {
                Util.SafetyDestroy(DecorationUI.activeDecorationUI);
                Util.SafetyDestroy(DecorationUI.activeStoreUI);

                if (activeRoomController == null || !activeRoomController.IsReady)
                {
                    return;
                }

                // Every decoration in the scene re-checks its position. If all are valid, the
                // scene state is written back into the room, persisted, and the storage changes
                // are committed. If any is invalid, the whole room reverts to its last saved
                // state.
                var decorationItems = new List<DecorationItemController>(activeRoomController
                    .GetComponentsInChildren<DecorationItemController>());
                foreach (var decorationItem in decorationItems)
                {
                    decorationItem.CheckIsValidPosition();
                }

                if (decorationItems.TrueForAll(d => d.isValidPosition))
                {
                    if (unplacedStorageElements.Count > 0)
                    {
                        LogManager.Instance.logAction(2107000, 0);
                    }

                    UpdateRoomDefinitionXML();
                    if (activeRoomController != null)
                    {
                        SaveFluxData(activeRoomController.room);
                    }

                    unsavedStorageElements.Clear();
                    unplacedStorageElements.Clear();
                }
                else
                {
                    RevertRoomToLastSavedState();
                }

                unboughtDecorationItems.Clear();
            }
        }
    }

    /// <summary>
    /// Finds which unlocked room holds the decoration. If it is another room, the item goes into
    /// the "AutoUseDecoration" scene parameter and ChangeRoom is called with cleanSceneParams false
    /// so that the parameter survives the load. In the current room it is used at once.
    /// </summary>
    public void TeleportAndUseDecorationItem(int generatedDecorationId)
    {
        DecorationItem item = null;
        Room containingRoom = null;
        foreach (var room in activeRooms)
        {
            item = room.FindDecorationItem(generatedDecorationId);
            if (item != null)
            {
                containingRoom = room;
                break;
            }
        }

        if (containingRoom != null && item != null)
        {
            PopUpManager.Instance.CloseAllPopUps();
            if (ActiveRoomFilename != containingRoom.Name)
            {
                GameManager.Instance.AddSceneParameter("AutoUseDecoration", item);
                ChangeRoom(containingRoom.Name, roomInfoCollection.GetRoomType(containingRoom.Name), false);
            }
            else
            {
                activeRoomController.AutoUseDecoration(item);
            }
        }
    }

    /// <summary>
    /// Accepts only the next locked room of its type that can be unlocked with cash, and only if
    /// the player has enough of the cash price. It then unlocks with reason id 4202000 and deducts
    /// that cash price.
    /// </summary>
    public bool UnlockRoomViaGem(string roomFileName)
    {
        var roomInfo = roomInfoCollection.GetRoomByFileName(roomFileName);
        if (!IsValidRoomForUnlock(roomFileName, roomInfo))
        {
            return false;
        }

        if (!roomInfo.IsCashUnlockable())
        {
            LogManager.Instance.logError("Requested room is not cash unlockable. RoomName: " + roomFileName);
            return false;
        }

        if (!InventoryManager.Instance.CheckCurrency(roomInfo.GetPriceCurrency(CurrencyTypes.Cash), true))
        {
            LogManager.Instance.log("Requested cash room unlock can't be done. Not enough cash. RoomName: " + roomFileName);
            return false;
        }

        if (!UnlockRoom(roomInfo, 4202000))
        {
            LogManager.Instance.log("Cannot unlock room. RoomName: " + roomFileName);
        }

        InventoryManager.Instance.DecreaseInventoryItem(roomInfo.GetPriceCurrency(CurrencyTypes.Cash), 4202000, roomInfo.Id);
        return true;
    }

    /// <summary>
    /// Same sequence as UnlockRoomViaGem, but the gate is the room's requirement list. It deducts
    /// the gold price with reason id 4201000 and then consumes the requirements.
    /// </summary>
    public bool UnlockRoomViaRequirements(string roomFileName)
    {
        var roomInfo = roomInfoCollection.GetRoomByFileName(roomFileName);
        if (!IsValidRoomForUnlock(roomFileName, roomInfo))
        {
            return false;
        }

        if (!roomInfo.AreRequirementsMet())
        {
            LogManager.Instance.logError("Requirements for: " + roomFileName + " aren't met but a request to unlock via requirements is sent");
            return false;
        }

        if (!UnlockRoom(roomInfo, 4201000))
        {
            LogManager.Instance.log("Cannot unlock room. RoomName: " + roomFileName);
        }

        InventoryManager.Instance.DecreaseInventoryItem(roomInfo.GetPriceCurrency(CurrencyTypes.Gold), 4201000, roomInfo.Id);
        roomInfo.Requirements.ConsumeRequirementList();

        return true;
    }

    /// <summary>
    /// Edits the active room's persisted data in place, finds the decoration by generated id and
    /// syncs it with false as the third argument. Nothing happens in visit mode or when no data
    /// exists.
    /// </summary>
    public void UpdateDecorationDurability(string generatedId, int durability)
    {
        if (!VisitManager.Instance.IsVisitMode())
        {
            FluxRoomData data = DataManager.Instance.GetFluxData<FluxRoomData>(activeRoomController.roomName);
            if (data != null)
            {
                FluxRoomDecorationInfoData decorationInfo = data.FindDecorationInFluxRoomData(generatedId);
                if (decorationInfo != null)
                {
                    decorationInfo.Durability = durability;
                    DataManager.Instance.SyncFluxData(activeRoomController.roomName, data, false);
                }
                else
                {
                    LogManager.Instance.logError("Couldn't find decoration");
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds room.DecorationItems from the scene. Each controller saves its own state first.
    /// Controllers whose parent is tagged "Slot" and trial decorations are not added as top-level
    /// items.
    /// </summary>
    public void UpdateRoomDecorationItemsInfo(RoomController rController)
    {
        if (rController != null)
        {
            rController.room.DecorationItems.Clear();
            var decItems = new List<DecorationItemController>(rController
                .GetComponentsInChildren<DecorationItemController>());
            for (var index = 0; index < decItems.Count; index++)
            {
                var decor = decItems[index];
                decor.SaveDecoration();
                if (!decor.transform.parent.CompareTag("Slot") && !decor.isTrialDecoration)
                {
                    var item = new DecorationItem(decor.gameObject);
                    rController.room.DecorationItems.Add(item);
                }
            }
        }
    }

    /// <summary>
    /// Wallpaper and floor tile ids are copied only for rooms of type Room, or when the
    /// "CheatPopUpScene" parameter is set. They pass false, so persisting is left to the caller.
    /// </summary>
    public void UpdateRoomDefinitionXML()
    {
        if (activeRoomController != null && !VisitManager.Instance.IsVisitMode())
        {
            UpdateRoomDecorationItemsInfo(activeRoomController);

            string cheatPopUpScene = GameManager.Instance.GetSceneParameter<string>("CheatPopUpScene");
            if (!string.IsNullOrEmpty(cheatPopUpScene) || roomInfoCollection.GetRoomType(activeRoomController.roomName)
                == RoomType.Room)
            {
                UpdateRoomTiledItemInfo(TiledItemType.WallPaper, false);
                UpdateRoomTiledItemInfo(TiledItemType.FloorTile, false);
            }
        }
    }

    /// <summary>
    /// Copies the chosen tile's item id into the active room's background. With syncImmediate true,
    /// the room is persisted straight away.
    /// </summary>
    public void UpdateRoomTiledItemInfo(TiledItemType tiledItemType, bool syncImmediate = true)
    {
        BackgroundGenerator bgGenerator = GetBackgroundGenerator(tiledItemType);
        if (bgGenerator != null)
        {
            if (tiledItemType == TiledItemType.WallPaper)
            {
                activeRoomController.room.Background.WallTileId = bgGenerator.tiledItem.ItemInfo.Id;
            }
            else if (tiledItemType == TiledItemType.FloorTile)
            {
                activeRoomController.room.Background.FloorTileId = bgGenerator.tiledItem.ItemInfo.Id;
            }

            if (syncImmediate)
            {
                SaveFluxData(activeRoomController.room);
            }
        }
    }

    #region Private methods

    /// <summary>
    /// Prefers the room from DataManager and falls back to the JSON file under the persistent "XML"
    /// path. A room already in activeRooms, as judged by Contains, is not added again.
    /// </summary>
    private void AddActiveRoom(string fileName)
    {
        var room = GetRoomData(fileName);
        if (room == null)
        {
            room = JsonSupport.LoadFromPersistent<Room>(Path.Combine("XML", fileName), true, null);
        }

        if (room != null && !activeRooms.Contains(room))
        {
            activeRooms.Add(room);
        }
    }

    /// <summary>
    /// SaveRoom runs first and still works on activeRoomController, which holds the room being
    /// left. If the flasher prefab loads, reinitialization starts from its callback; otherwise it
    /// runs inline.
    /// </summary>
    private IEnumerator FastSwitchRoutine(string nextRoomName = "", RoomType roomType = RoomType.Room)
    {
        SaveRoom();
        GameObject flasherGO = Extensions.AddChild(UIAnchor.Side.Center, "Prefabs/Menu/FlasherUI");
        if (flasherGO != null)
        {
            var flasher = flasherGO.GetComponent<FlasherUI>();
            flasher.ShowFlasher(()=>{ StartCoroutine(ReInitializeRoom()); });
        }
        else
        {
            yield return ReInitializeRoom();
        }
    }

    /// <summary>
    /// In visit mode the previous room's type comes from the npc collection with npcId 1; otherwise
    /// it comes from roomInfoCollection. An unknown previous room gives false. For example, leaving
    /// a Room for a Garden gives false because the types differ.
    /// </summary>
    private bool IsFastSwitchAvailable(string prevRoomName, RoomType nextRoomType)
    {
        int npcId = 1;
        RoomType prevRoomType = RoomType.Room;

        bool prevRoomTypeIsValid = false;
        if (VisitManager.Instance.IsVisitMode())
        {
            prevRoomType = CustomEvlevoManager.Instance.npcCollection.GetNpcRoomType(npcId, prevRoomName);
            prevRoomTypeIsValid = true;
        }
        else
        {
            var roomInfo = roomInfoCollection.GetRoomByFileName(prevRoomName);
            if (roomInfo != null)
            {
                prevRoomType = roomInfo.Type;
                prevRoomTypeIsValid = true;
            }
        }

        return prevRoomTypeIsValid && prevRoomType == nextRoomType;
    }

    /// <summary>
    /// Rooms unlock strictly in sequence per type. The request must name an existing, still-locked
    /// room that is exactly the room GetNextRoom returns for its type; every rejection is logged.
    /// </summary>
    private bool IsValidRoomForUnlock(string roomFileName, RoomInfo roomInfo)
    {
        if (roomInfo == null)
        {
            LogManager.Instance.logError("Requested room can't be unlocked. Room doesn't exists: " + roomFileName);
            return false;
        }

        if (IsRoomUnlocked(roomInfo))
        {
            LogManager.Instance.logError("Requested room is already unlocked: " + roomFileName);
            return false;
        }

        var nextRoomInfo = roomInfoCollection.GetNextRoom(roomInfo.Type);
        if (nextRoomInfo == null)
        {
            LogManager.Instance.logError("Requested room can't be unlocked. NEXT Room doesn't exists. Requested room: " + roomFileName);
            return false;
        }

        if (nextRoomInfo.FileName != roomInfo.FileName)
        {
            LogManager.Instance.logError("Requested room unlock is not the next unlockable room. Requested: " + roomInfo.FileName + " Next: " + nextRoomInfo.FileName);
            return false;
        }
        return true;
    }

    private void LoadActiveRooms()
    {
        activeRooms.Clear();
        foreach (var room in roomInfoCollection.RoomInfos)
        {
            if (IsRoomUnlocked(room))
            {
                AddActiveRoom(room.FileName);
            }
        }
    }

    /// <summary>
    /// Reset must complete before Initialize(true) starts, so the two are yielded in sequence.
    /// </summary>
    private IEnumerator ReInitializeRoom()
    {
        yield return activeRoomController.ResetRoom();
        yield return activeRoomController.Initialize(true);
    }

    /// <summary>
    /// Unlocking a room twice logs a warning and returns false with no other effect. Otherwise the
    /// room's decoration value is added as score, deferred until ScoreManager is active if
    /// necessary, and the room is recorded in UnlockedRooms.
    /// </summary>
    private bool UnlockRoom(RoomInfo toUnlockRoom, int reasonId)
    {
        if (toUnlockRoom == null)
        {
            LogManager.Instance.logError("Given toUnlockRoom is null");
            return false;
        }

        FluxCommonData commonData = DataManager.Instance.GetFluxData<FluxCommonData>("Common");
        if (!commonData.UnlockedRooms.ContainsKey(toUnlockRoom.FileName))
        {
            int decorationValue = CalculateRoomDecorationValue(toUnlockRoom);
            if (ScoreManager.IsManagerActive())
            {
                ScoreManager.Instance.AddScore(ScoreType.DecorationValue, decorationValue, reasonId, toUnlockRoom.Id);
            }
            else
            {
                // decorationValue is computed now and captured by the callback, so the deferred
                // score uses the value at unlock time.
                StartCoroutine(ScoreManager.WaitForActivation(() => ScoreManager.Instance.AddScore(ScoreType.DecorationValue, decorationValue, reasonId, toUnlockRoom.Id)));
            }

            LogManager.Instance.logDiff(reasonId,
                                        17,
                                        1,
                                        1,
                                        LevelManager.GetCurrentLevel(),
                                        toUnlockRoom.Id,
                                        null);

            commonData.UnlockedRooms.Add(toUnlockRoom.FileName, new FluxUnlockedRoomInfoData
                {
                    RoomName = toUnlockRoom.FileName,
                    RoomType = toUnlockRoom.Type.ToString()
                });
        }
        else
        {
            LogManager.Instance.logWarning("Try to unlock room twice : " + toUnlockRoom.FileName);
            return false;
        }

        // Order matters here. The room joins activeRooms before PrepareOwnedDecorations so that
        // its items count as owned, and its skill items leave reservedItems so that
        // GetItemQuantity does not count them twice.
        AddActiveRoom(toUnlockRoom.FileName);
        RemoveFromReservedItems(GetReservedItems(toUnlockRoom.FileName));
        PrepareOwnedDecorations();
        SkillManager.Instance.CheckSkillItemActivationForRoom(GetRoomData(toUnlockRoom.FileName));
        SingletonComponent<TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.ET_RoomUnlock, new[] { "RoomType", toUnlockRoom.Type.ToString() });
        DataManager.Instance.SyncFluxData("Common", commonData, false);
        LogManager.Instance.logAction(reasonId, toUnlockRoom.Id);

        if (RoomUnlocked != null)
        {
            RoomUnlocked(toUnlockRoom);
        }

        return true;
    }

    /// <summary>
    /// The timer key is the type name, as registered in CheckExistingObjects, and is parsed back
    /// with Invalid as the fallback. The collected count resets to 0 so that distribution can top
    /// the type back up to its limit.
    /// </summary>
    public void onTimeFinish(string subscribeKey, int callTimes = 1)
    {
        SurpriseItemType type = subscribeKey.ToEnum<SurpriseItemType>(SurpriseItemType.Invalid);
        PlayerPrefs.SetInt("SurpriseItem" + type.ToString(), 0);
        if (surpriseItemCollected.ContainsKey(type))
        {
            surpriseItemCollected[type] = 0;
        }
        else
        {
            surpriseItemCollected.Add(type, 0);
        }

        if (activeRooms.Count > 0)
        {
            var affectedRooms = DistributeSurpriseType(type);

            // The surprise items in the scene are regenerated only when the displayed room is
            // among those that received new ones.
            if (activeRoomController != null && affectedRooms != null && affectedRooms.Contains(ActiveRoomFilename))
            {
                activeRoomController.GenerateSurpriseItems(supriseItemDistribution[ActiveRoomFilename]);
            }
        }
    }

    /// <summary>
    /// Registers one timer per type that has a definition, with SpawnPeriod multiplied by 60; for
    /// example, a SpawnPeriod of 5 gives 300.
    /// </summary>
    protected override void CheckExistingObjects()
    {
        foreach (var type in surpriseItemTypes)
        {
            var item = surpriseItems.Find(s => s.Type == type);
            if (item != null) 
                TimeManager.Instance.updateAndReboundTimeEntry(gameObject, type.ToString(), item.SpawnPeriod * 60, true);
        }
    }

    /// <summary>
    /// Counts the collection and persists it at once. It then decrements the displayed room's
    /// outstanding count for that type, removes the spot from the scene and returns the type
    /// definition's ActionParam.
    /// </summary>
    public ActionParameter CollectSurpriseItem(SurpriseItemController surpriseItemController)
    {
        var type = surpriseItemController.ItemType;
        if (surpriseItemCollected.ContainsKey(type))
        {
            surpriseItemCollected[type]++;
        }
        else
        {
            surpriseItemCollected.Add(type, 1);
        }

        PlayerPrefs.SetInt("SurpriseItem" + type, surpriseItemCollected[type]);
        PlayerPrefs.Save();

        --supriseItemDistribution[activeRoomController.roomName][type];
        activeRoomController.RemoveSurpriseItemPlace(surpriseItemController);

        return surpriseItems.Find(s => s.Type == type).ActionParam;
    }

    /// <summary>
    /// Skipped when there are no definitions or no unlocked rooms. Otherwise each type with a
    /// definition is topped up.
    /// </summary>
    private void DistributeAllSurpriseItems()
    {
        if (surpriseItems.Count == 0 || activeRooms.Count == 0)
        {
            return;
        }

        foreach (var type in surpriseItemTypes)
        {
            if (surpriseItems.Find(s => s.Type == type) != null)
            {
                DistributeSurpriseType(type);
            }
        }
    }

    /// <summary>
    /// The target is the spawn limit for the share of unlocked rooms, minus what was already
    /// collected. Random unlocked rooms receive one item each until the outstanding total across
    /// rooms reaches that target. The method never removes items, and a room can be picked more
    /// than once.
    /// </summary>
    private HashSet<string> DistributeSurpriseType(SurpriseItemType type)
    {
        HashSet<string> affectedRooms = new HashSet<string>();
        int previouslyDistributed = supriseItemDistribution.Values
            .Where(dist => dist.ContainsKey(type))
            .Sum(dist => dist[type]);
        // The cast makes this a float division. For example, 3 of 6 rooms gives 0.5, where integer
        // division would give 0.
        float unlockedRoomRatio = (float)activeRooms.Count / roomInfoCollection.RoomInfos.Count;
        int remaining = surpriseItems.Find(item => item.Type == type).GetSpawnLimit(unlockedRoomRatio);

        // Example: a spawn limit of 4 with 1 collected and 2 outstanding gives a target of 3, so
        // one more item is placed. If 3 or more were already outstanding, the loop would not run.
        if (surpriseItemCollected.ContainsKey(type))
            remaining -= surpriseItemCollected[type];

        while (previouslyDistributed < remaining)
        {
            var randomRoom = activeRooms.GetRandomElement();
            affectedRooms.Add(randomRoom.Name);

            if (supriseItemDistribution.ContainsKey(randomRoom.Name))
            {
                if (supriseItemDistribution[randomRoom.Name].ContainsKey(type))
                {
                    ++supriseItemDistribution[randomRoom.Name][type];
                }
                else
                {
                    supriseItemDistribution[randomRoom.Name].Add(type, 1);
                }
            }
            else
            {
                supriseItemDistribution.Add(randomRoom.Name,
                    new Dictionary<SurpriseItemType, int>{ { type, 1 } });
            }

            ++previouslyDistributed;
            LogManager.Instance.logAction(4401000, (int)type, new Dictionary<string, object>
            {
                {"RoomId", randomRoom.Info != null ? randomRoom.Info.Id : -1}
            });
        }

        return affectedRooms;
    }

    /// <summary>
    /// Applies the stored data only when it passes ValidateFluxData, which requires positive tile
    /// ids and width; otherwise the controller's room is left unchanged. Decorations that fail
    /// CheckXml are dropped.
    /// </summary>
    public void LoadFluxData(RoomController roomController)
    {
        FluxRoomData data = DataManager.Instance.GetFluxData<FluxRoomData>(roomController.roomName);
        if (ValidateFluxData(data))
        {
            roomController.room.Background.SetProperties(data.FloorTileId, data.WallTileId, data.Width);
            roomController.room.DecorationItems.Clear();
            foreach (var kvPair in data.Decors)
            {
                DecorationItem decor = new DecorationItem(kvPair.Value);
                if (decor.CheckXml())
                {
                    roomController.room.DecorationItems.Add(decor);
                }
            }

            LogManager.Instance.log("FluxData is loaded");
        }
    }

    private static bool ValidateFluxData(FluxRoomData fluxData)
    {
        return fluxData != null && fluxData.FloorTileId > 0 && fluxData.WallTileId > 0 && fluxData.Width > 0;
    }

    /// <summary>
    /// Rewrites the stored Decors entirely from the room. When two decorations share a GeneratedId,
    /// the first is kept and the others are logged. Nothing is written when there is no stored data
    /// or the room fails CheckXml.
    /// </summary>
    public void SaveFluxData(Room room)
    {
        FluxRoomData fluxData = DataManager.Instance.GetFluxData<FluxRoomData>(room.Name);
        if (fluxData != null && room.CheckXml())
        {
            fluxData.Decors.Clear();
            foreach (DecorationItem decor in room.DecorationItems)
            {
                FluxRoomDecorationInfoData fluxDecor = decor.ConvertDecorDataToFluxDecor();
                if (!fluxData.Decors.ContainsKey(fluxDecor.GeneratedId))
                {
                    fluxData.Decors.Add(fluxDecor.GeneratedId, fluxDecor);
                }
                else
                {
                    LogManager.Instance.log("Duplicate GeneratedId", LogPriority.critical, "HouseManager");
                }
            }

            fluxData.FloorTileId = room.Background.FloorTileId;
            fluxData.WallTileId = room.Background.WallTileId;
            fluxData.Width = room.Background.Width;
            fluxData.DisplayName = room.DisplayName;

            DataManager.Instance.SyncFluxData(room.Name, fluxData, true);
            LogManager.Instance.log("FluxData Saved");
        }
    }

    /// <summary>
    /// Sums CalculateRoomDecorationValue over every room listed in the Common data's UnlockedRooms.
    /// </summary>
    public int CalculateAllRoomsDecorationValues()
    {
        int totalValue = 0;
        var commonData = DataManager.Instance.GetFluxData<FluxCommonData>("Common");
        foreach (var roomName in commonData.UnlockedRooms.Keys)
        {
            totalValue += CalculateRoomDecorationValue(roomInfoCollection.GetRoomByFileName(roomName));
        }
        return totalValue;
    }

    /// <summary>
    /// Adds the wall tile price, the floor tile price and each top-level decoration's price, all
    /// converted to gold. A do-it-yourself item counts only once its isDIYComplete flag is set.
    /// </summary>
    private int CalculateRoomDecorationValue(RoomInfo room)
    {
        int totalValue = 0;
        var data = GetRoomData(room.FileName);

        TiledItem wallItem = StorageManager.Instance.tiledItemCollection.GetTiledItemById(data.Background.WallTileId);
        totalValue += InventoryManager.Instance.ConvertCurrency(wallItem.ItemInfo.Price, CurrencyTypes.Gold).Amount;

        TiledItem floorItem = StorageManager.Instance.tiledItemCollection.GetTiledItemById(data.Background.FloorTileId);
        totalValue += InventoryManager.Instance.ConvertCurrency(floorItem.ItemInfo.Price, CurrencyTypes.Gold).Amount;

        foreach (var item in data.DecorationItems)
        {
            var decorDetail = StorageManager.Instance.decorItemCollection.GetDecorationDetailsByName(item.Name);
            if (!decorDetail.IsDoItYourselfItem || item.isDIYComplete)
            {
                totalValue += InventoryManager.Instance.ConvertCurrency(decorDetail.ItemInfo.Price, CurrencyTypes.Gold).Amount;
            }
        }

        return totalValue;
    }

    /// <summary>
    /// Returns the item id of every skill decoration in the room, one entry per instance, so
    /// duplicates raise the reserved count.
    /// </summary>
    private List<int> GetReservedItems(string roomFileName)
    {
        List<int> itemIds = new List<int>();
        Room room = GetRoomData(roomFileName);
        List<DecorationItem> items = room.GetDecorationItemList();
        foreach (var item in items)
        {
            Decoration decor = StorageManager.Instance.decorItemCollection.GetDecorationDetailsByName(item.Name);
            if (decor.IsSkillItem())
            {
                itemIds.Add(decor.ItemInfo.Id);
            }
        }

        return itemIds;
    }

    /// <summary>
    /// Files whose names start with "EmptyRoom" are never written.
    /// </summary>
    private void SaveRoomToXml(string fileName, Room roomData)
    {
        if (roomData != null && !string.IsNullOrEmpty(fileName) && !fileName.StartsWith("EmptyRoom"))
        {
            JsonSupport.Save(Path.Combine("XML", fileName), roomData);
        }
    }

    /// <summary>
    /// PlayerPrefs receives the value before the increment, and the caller gets the value after it.
    /// For example, a counter of 41 stores 41 and returns 42.
    /// </summary>
    public int GetGeneratedIdCounter()
    {
        PlayerPrefs.SetInt("GeneratedIdCounter", generatedIdCounter++);
        PlayerPrefs.Save();

        return generatedIdCounter;
    }

    public string GetGeneratedIdCounterString()
    {
        return GetGeneratedIdCounter().ToString();
    }

    /// <summary>
    /// Appends the instance to the item's list and notifies subscribers. generatedId must parse as
    /// an int, because it is passed to int.Parse. The diff log reports the new instance count.
    /// </summary>
    public void AddOwnedDecoration(int itemId, string generatedId, int reasonId)
    {
        if (ownedDecorations.ContainsKey(itemId))
        {
            ownedDecorations[itemId].Add(generatedId);
        }
        else
        {
            ownedDecorations.Add(itemId, new List<string> { generatedId });
        }
        NotifyDelegates(itemId, int.Parse(generatedId), true);
        LogManager.Instance.logDiff(reasonId,
                                    11,
                                    1,
                                    ownedDecorations[itemId].Count,
                                    LevelManager.GetCurrentLevel(),
                                    itemId,
                                    new Dictionary<string, object>()
                                    {
                                        {"diffSubType", itemId}
                                    });
    }

    /// <summary>
    /// Linear search over all owned lists; returns -1 when no item owns that generated id.
    /// </summary>
    public int FindDecorationIdFromGeneratedId(string generatedId)
    {
        int id = -1;
        foreach (var pair in ownedDecorations)
        {
            if (pair.Value.Contains(generatedId))
            {
                id = pair.Key;
                break;
            }
        }

        return id;
    }

    /// <summary>
    /// Total is the reserved count plus the owned count, with missing keys counting as 0. For
    /// example, 2 owned and 1 reserved gives 3.
    /// </summary>
    public int GetItemQuantity(int itemId)
    {
        int reservedCount;
        reservedItems.TryGetValue(itemId, out reservedCount);
        List<string> ownedItems;
        if (ownedDecorations.TryGetValue(itemId, out ownedItems))
        {
            reservedCount += ownedItems.Count;
        }

        return reservedCount;
    }

    /// <summary>
    /// The name is looked up among decorations first, then among tiled items by ItemInfo.Name.
    /// </summary>
    public int GetItemQuantity(string itemName)
    {
        ItemBase item = StorageManager.Instance.decorItemCollection.GetDecorationDetailsByName(itemName);
        if (item == null)
        {
            item = StorageManager.Instance.tiledItemCollection.TiledItemList.Find(t => t.ItemInfo.Name == itemName);
        }

        return GetItemQuantity(item.ItemInfo.Id);
    }

    public int GetReservedItemCount(int itemId)
    {
        int count;
        reservedItems.TryGetValue(itemId, out count);
        return count;
    }


    /// <summary>
    /// Removes one instance and drops the key when its list empties. The notification and log are
    /// still sent when the instance was not present, with prevQuantity 0.
    /// </summary>
    public void RemoveFromOwnedDecorations(int itemId, string generatedId, int reasonId)
    {
        int prevQuantity = 0;
        if (ownedDecorations.ContainsKey(itemId) && ownedDecorations[itemId].Contains(generatedId))
        {
            prevQuantity = ownedDecorations[itemId].Count;
            ownedDecorations[itemId].Remove(generatedId);
            if (ownedDecorations[itemId].Count == 0)
            {
                ownedDecorations.Remove(itemId);
            }
        }
        NotifyDelegates(itemId, int.Parse(generatedId), false);
        LogManager.Instance.logDiff(reasonId,
                                    11,
                                    -1,
                                    prevQuantity,
                                    LevelManager.GetCurrentLevel(),
                                    itemId,
                                    new Dictionary<string, object>()
                                    {
                                        {"diffSubType", itemId}
                                    });
    }

    /// <summary>
    /// Recurses through slots so that decorations nested in other decorations are also counted as
    /// owned.
    /// </summary>
    private void AddDecorationToOwnedDict(DecorationItem decorItem)
    {
        AddItemToOwnedDict(StorageManager.Instance.decorItemCollection.GetDecorationDetailsByName(decorItem.Name).ItemInfo.Id, decorItem.GeneratedId);
        foreach (var slot in decorItem.Slots)
        {
            foreach (var innerDecor in slot.Decorations)
            {
                AddDecorationToOwnedDict(innerDecor);
            }
        }

    }

    private void AddItemToOwnedDict(int itemId, string generatedId)
    {
        if (ownedDecorations.ContainsKey(itemId))
        {
            ownedDecorations[itemId].Add(generatedId);
        }
        else
        {
            ownedDecorations.Add(itemId, new List<string> { generatedId });
        }
    }

    /// <summary>
    /// Tiles carry no instance id, so each call takes a fresh generated id and advances the
    /// counter.
    /// </summary>
    private void AddTiledItemToOwnedDict(int itemId)
    {
        TiledItem tItem = StorageManager.Instance.tiledItemCollection.GetTiledItemById(itemId);
        if (tItem != null)
        {
            AddItemToOwnedDict(tItem.ItemInfo.Id, GetGeneratedIdCounterString());
        }
        else
        {
            LogManager.Instance.logError("ItemId not found -->" + itemId);
        }

    }

    private void AddToReservedItems(List<int> itemIds)
    {
        foreach (int id in itemIds)
        {
            if (reservedItems.ContainsKey(id))
            {
                reservedItems[id]++;
            }
            else
            {
                reservedItems.Add(id, 1);
            }
        }
    }

    private void NotifyDelegates(int itemId, int generatedId, bool isBought)
    {
        if (OwnedDecorationRefreshed != null)
        {
            OwnedDecorationRefreshed(itemId, generatedId, isBought);
        }
    }

    /// <summary>
    /// Rebuilds the owned index from scratch from active rooms and storage while tracking the
    /// highest generated id seen. For example, a counter of 10 with a highest id of 12 sets the
    /// counter to 12. The result is then persisted.
    /// </summary>
    private void PrepareOwnedDecorations()
    {
        ownedDecorations.Clear();
        int maxGeneratedId = 0, currentGeneratedId = 0;
        foreach (Room room in activeRooms)
        {
            foreach (DecorationItem item in room.DecorationItems)
            {
                currentGeneratedId = int.Parse(item.GeneratedId);
                if (currentGeneratedId > maxGeneratedId)
                {
                    maxGeneratedId = currentGeneratedId;
                }
                AddDecorationToOwnedDict(item);
            }
            AddTiledItemToOwnedDict(room.Background.FloorTileId);
            AddTiledItemToOwnedDict(room.Background.WallTileId);
        }

        foreach (StorageElement storageItem in StorageManager.Instance.storage.StorageElements)
        {
            currentGeneratedId = int.Parse(storageItem.GeneratedId);
            if (currentGeneratedId > maxGeneratedId)
            {
                maxGeneratedId = currentGeneratedId;
            }
            AddItemToOwnedDict(storageItem.ItemId, storageItem.GeneratedId);
        }

        if (maxGeneratedId >= generatedIdCounter)
        {
            LogManager.Instance.log("GeneratedIdCounter fixed :: Old:" + generatedIdCounter + " New:" + maxGeneratedId, LogPriority.critical);
            generatedIdCounter = maxGeneratedId;
        }
        PlayerPrefs.SetInt("GeneratedIdCounter", generatedIdCounter);
        PlayerPrefs.Save();
    }

    private void RemoveFromReservedItems(List<int> itemIds)
    {
        foreach (int id in itemIds)
        {
            if (reservedItems.ContainsKey(id))
            {
                reservedItems[id]--;
            }
        }
    }

    /// <summary>
    /// Returns the first related need that currently has exactly one placed owned item, or -1 if
    /// there is none.
    /// </summary>
    public int IsLastActiveNeedDecoration(Decoration decorItem)
    {
        int relatedNeedId = -1;
        List<NeedParameter> needList = decorItem.GetRelatedNeeds();
        if (needList != null && needList.Count > 0)
        {
            var need = needList.Find(np => FindPlacedNeedItemCount(np.Id) == 1);
            if (need != null)
            {
                relatedNeedId = need.Id;
            }
        }

        return relatedNeedId;
    }

    /// <summary>
    /// Same as IsLastActiveNeedDecoration, but it counts owned instances both placed and in
    /// storage.
    /// </summary>
    public int IsLastNeedDecoration(Decoration decorItem)
    {
        int relatedNeedId = -1;
        List<NeedParameter> needList = decorItem.GetRelatedNeeds();
        if (needList != null && needList.Count > 0)
        {
            var need = needList.Find(np => FindNeedItemCount(np.Id) == 1);
            if (need != null)
            {
                relatedNeedId = need.Id;
            }
        }

        return relatedNeedId;
    }

    /// <summary>
    /// Sums the instance counts of every owned item id whose decoration relates to the need. Ids
    /// with no decoration details, such as tile entries, are skipped.
    /// </summary>
    private int FindNeedItemCount(int relatedNeedId)
    {
        int currentNeedCount = 0;
        foreach (KeyValuePair<int, List<string>> itemId_genIds in ownedDecorations)
        {
            Decoration decorItem = StorageManager.Instance.decorItemCollection.GetDecorationDetailsById(itemId_genIds.Key);
            if (decorItem != null)
            {
                var isNeeded = decorItem.IsRelatedWithNeed(relatedNeedId);
                if (isNeeded)
                {
                    currentNeedCount += itemId_genIds.Value.Count;
                }
            }
        }

        return currentNeedCount;
    }

    /// <summary>
    /// Placed instances are the owned instances minus the storage elements with the same item id.
    /// For example, 3 owned with 1 in storage counts 2 placed, and items with none placed add
    /// nothing.
    /// </summary>
    private int FindPlacedNeedItemCount(int relatedNeedId)
    {
        int currentNeedCount = 0;
        foreach (KeyValuePair<int, List<string>> itemId_genIds in ownedDecorations)
        {
            Decoration decor = StorageManager.Instance.decorItemCollection.GetDecorationDetailsById(itemId_genIds.Key);
            if (decor != null)
            {
                var isNeeded = decor.IsRelatedWithNeed(relatedNeedId);
                var finds = StorageManager.Instance.storage.StorageElements.FindAll(se => se.Item.ItemInfo.Id == decor.ItemInfo.Id);
                bool placed = finds.Count < itemId_genIds.Value.Count;
                if (isNeeded && placed)
                {
                    currentNeedCount += itemId_genIds.Value.Count - finds.Count;
                }
            }
        }

        return currentNeedCount;
    }

    #endregion
}
