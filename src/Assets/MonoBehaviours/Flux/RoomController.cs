/*
 * Builds and runs one room scene: Start resets touch state, spawns the player character and awaits
 * Initialize, which loads the own or visited friend's room data, fills wall and floor tiles,
 * spawns saved decorations and side walls, and in visit mode adds the friend's character. A
 * requestCount counter and a SceneLoadingObserver gate IsReady until all of that is loaded.
 * Afterwards the class serves the rest of the game: it regenerates tiled backgrounds, places and
 * removes surprise items on fixed slots along the floor, auto-uses a decoration passed as a scene
 * parameter, and resets or reverts the decorations.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FluxCore;
using System.Linq;

public class RoomController : MonoBehaviour
{
    /// <summary>
    /// Room data being shown; replaced in RefreshRoomData or InitializeFriendRoom on every
    /// (re)initialization.
    /// </summary>
    public Room room;
    /// <summary>
    /// Kept if set in the inspector, except on reinitialize, where it is always reloaded from
    /// HouseManager.
    /// </summary>
    public string roomName;

    public bool IsReady { get; private set; }
    private GameObject surpriseItemContainer;
    /// <summary>
    /// Fixed slots along the floor; a null entry is a free slot. Its length is set once, on the
    /// first GenerateSurpriseItems call.
    /// </summary>
    private SurpriseItemController[] surpriseItemPlaces;
    /// <summary>
    /// Stored in Start so that a reinitialize can put the camera back.
    /// </summary>
    private Vector3 cameraInitialPosition;  
    private GameObject charSpawnPoint;

    private bool isVisit;
    private PlayerController playerController;
    private SceneLoadingObserver sceneLoadingObserver;
    /// <summary>
    /// Filled once with the wall and floor generators on the first InitializeRoom; later calls only
    /// reset them.
    /// </summary>
    private readonly Dictionary<TiledItemType, BackgroundGenerator> bgGeneratorDict = new Dictionary<TiledItemType, BackgroundGenerator>();
    /// <summary>
    /// Number of loading coroutines Initialize still waits for: one for InitializeRoom, plus one
    /// for PrepareFriendCharacter in visit mode. Each one decrements it when done.
    /// </summary>
    private int requestCount = 1;

    public PlayerController PlayerController
    {
        // Fetched lazily from CharacterManager's character and cached, because the character is
        // spawned after this component starts.
        get
        {
            if (playerController == null)
            {
                playerController = ManagerBase<CharacterManager>.Instance.character.GetComponent<PlayerController>();
            }
            return playerController;
        }
    }

    /// <summary>
    /// Returns a new list of the items whose Position lies within maxAllowedDistance of the point,
    /// boundary included, keeping their order.
    /// </summary>
    public static List<DecorationItem> FilterByDistance(List<DecorationItem> decorationList, Vector3 referancePosition, float maxAllowedDistance)
    {
        return decorationList.Where(decorItem => Vector3.Distance(decorItem.Position, referancePosition) <= maxAllowedDistance).ToList();
    }

    /// <summary>
    /// A null item does nothing. Otherwise the spawned child decoration with the same generated id
    /// is looked up. If none matches, nothing happens.
    /// </summary>
    public void AutoUseDecoration(DecorationItem decorItem)
    {
        if (decorItem == null)
        {
            return;
        }

        var activeDecorations = GetComponentsInChildren<DecorationItemController>();
        var tarDecoration = System.Array.Find(activeDecorations, d => d.generatedId == decorItem.GeneratedId);
        if (tarDecoration != null)
        {
            // The player is moved next to the item before using it.
            PlayerController.TeleportNearPosition(tarDecoration.transform.position);
            // The DIY state is read from the passed item, not from the spawned controller. An
            // unfinished DIY item shows its pop-up instead of being used.
            if (!tarDecoration.decorationDetails.IsDoItYourselfItem || decorItem.isDIYComplete)
            {
                // The playing-animation state is set only when the interaction reports success.
                if (tarDecoration.GetComponent<InteractiveDecorationItem>().InteractWithItem(tarDecoration.decorationDetails))
                {
                    tarDecoration.ChangeItemState(DecorationItemState.PlayingAnimation);
                }
            } else
            {
                tarDecoration.ShowDIYPopUp();
            }
        }
    }

    /// <summary>
    /// Generates surprise items. This method is dependent on BackgroundFloor and Character being innitialized before.
    /// </summary>
    public void GenerateSurpriseItems(Dictionary<SurpriseItemType, int> sItemLimits)
    {
        // Without the template prefab, nothing is generated.
        GameObject surpriseItemTemplate = Resources.Load<GameObject>("Prefabs/SurpriseItemTemplate");
        if (surpriseItemTemplate == null)
            return;
        // Slots are spaced 0.5 units apart over 90% of the room width. For example, a width of 10
        // gives ceil(10 / 0.5 * 0.9) = 18 slots.
        float offset = 0.5f;
        if (surpriseItemPlaces == null)
        {
            surpriseItemPlaces = new SurpriseItemController[Mathf.CeilToInt((room.Background.Width / offset) * 0.9f)];
        }

        // The container sits at the floor's x, on the floor's top surface (centre y plus half its
        // scale), at the spawn point's depth. It needs charSpawnPoint, which Start sets.
        if (surpriseItemContainer == null)
        {
            var backgroundFloor = ManagerBase<HouseManager>.Instance.GetBackgroundGenerator(TiledItemType.FloorTile);
            surpriseItemContainer = new GameObject("SurpriseItemContainer");
            surpriseItemContainer.transform.parent = this.transform;
            surpriseItemContainer.transform.position = new Vector3(backgroundFloor.transform.position.x,
                backgroundFloor.transform.position.y + Mathf.Abs(backgroundFloor.transform.lossyScale.y) / 2,
                charSpawnPoint.transform.position.z);
        }

        // Free slot indices are collected once and shared by all types, so types earlier in the
        // dictionary's order take slots first.
        var emptySlots = surpriseItemPlaces.Select((value, index) => new { value, index })
                                            .Where(kv => kv.value == null)
                                            .Select(kv => kv.index)
                                            .ToList();
        foreach (var sItemLimit in sItemLimits)
        {
            var type = sItemLimit.Key;
            // Items already in the slots count toward the limit, so a repeated call only tops each
            // type up to its limit.
            int alreadyGeneratedCount = surpriseItemPlaces.Count(s => s != null && s.ItemType == type);
            while (alreadyGeneratedCount < sItemLimit.Value && emptySlots.Count > 0)
            {
                int emptySlotIndex = emptySlots.GetRandomElement();
                emptySlots.Remove(emptySlotIndex);
                // Slots run from +half the row down in 0.5 steps. With 18 slots, index 0 is at x =
                // 4.5 and index 17 is at x = -4.
                float xPos = ((surpriseItemPlaces.Length / 2f) - emptySlotIndex) * offset;
                // Junk gets a random depth between -0.5 and -0.25. Every other type sits at -0.5.
                float zPos = type == SurpriseItemType.Junk ? Random.Range(-0.25f, -0.5f) : -0.5f;
                GameObject surpriseItemGO = ObjectPool.Spawn(surpriseItemTemplate);
                surpriseItemGO.name = "SurpriseItem_" + sItemLimit.Key.ToString();
                surpriseItemGO.transform.parent = surpriseItemContainer.transform;
                surpriseItemGO.transform.localPosition = new Vector3(xPos, 0, zPos);
                surpriseItemPlaces[emptySlotIndex] = surpriseItemGO.GetComponent<SurpriseItemController>();
                surpriseItemPlaces[emptySlotIndex].ItemType = sItemLimit.Key;
                alreadyGeneratedCount++;
                // The type is assigned before ReInitialize, because the spawned object can come
                // from a pool.
                surpriseItemPlaces[emptySlotIndex].ReInitialize(1);
            }
        }
    }

    public BackgroundGenerator GetBackgroundGenerator(TiledItemType tiledType)
    {
        // Returns null for a type that InitializeRoom has not registered.
        return bgGeneratorDict.ContainsKey(tiledType) ? bgGeneratorDict[tiledType] : null;
    }

    /// <summary>
    /// Returns null and changes nothing if the type has no generator. The roomWidth argument is
    /// used only while the room has no non-zero width.
    /// </summary>
    public BackgroundGenerator RefreshBackgroundGenerator(TiledItemType tiledItemype, int itemId, int roomWidth = 10)
    {
        BackgroundGenerator bgGenerator = GetBackgroundGenerator(tiledItemype);
        if (bgGenerator != null)
        {
            if (room != null && room.Background.Width != 0)
            {
                roomWidth = room.Background.Width;
            }

            bgGenerator.SetTiledItem(itemId);
            float xMult = 1.0f;
            if (bgGenerator.GetComponent<BoxCollider>() != null)
            {
                // Dividing by the collider's width makes the scaled collider span roomWidth local
                // units. For example, a collider 2 wide and a width of 10 give a scale of 5.
                xMult /= bgGenerator.GetComponent<BoxCollider>().size.x;
            }
            bgGenerator.transform.localScale = new Vector3((float)roomWidth * xMult, bgGenerator.transform.localScale.y, bgGenerator.transform.localScale.z);
            // The tile is set and the scale is applied before Regenerate, so the new tiles use
            // both.
            bgGenerator.Regenerate();
            bgGenerator.UpdateLastItem();
        }

        return bgGenerator;
    }

    public void RemoveSurpriseItemPlace(SurpriseItemController surpriseItemController)
    {
        for (int i = 0; i < surpriseItemPlaces.Length; i++)
        {
            if (surpriseItemPlaces[i] == surpriseItemController)
            {
                surpriseItemPlaces[i] = null;
                break;
            }
        }
    }

    private IEnumerator CreateDecorationItem(DecorationItem decorationItemDetails, GameObject floor, GameObject wall, bool isAttached = false, Transform parent = null)
    {
        //Creating GameObjects too fast can cause physics issues, so we wait briefly first.
        yield return new WaitForSeconds(0.05f);

        // Saved items are matched to their catalogue details by name. An unknown name is logged,
        // and that item and its nested items are skipped.
        Decoration decorDetails = ManagerBase<StorageManager>.Instance.decorItemCollection.GetDecorationDetailsByName(decorationItemDetails.Name);
        if (decorDetails == null)
        {
            SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new string[] { "DecorationDetails is null :", decorationItemDetails.Name }));
            yield break;
        }        

        GameObject decorationItem = null;
        // CreateDecoration is waited on, and it hands back the spawned object through the
        // callback.
        yield return ManagerBase<StorageManager>.Instance.CreateDecoration(decorDetails, decorationItemDetails.GeneratedId, isAttached, parent, go => decorationItem = go);
        decorationItem.GetComponent<DecorationItemController>().UpdateFloorAndWall(floor, wall);
        decorationItem.GetComponent<DecorationItemController>().isDIYComplete = decorationItemDetails.isDIYComplete;
        if (isAttached)
        {
            // Attached items are first hooked onto their slot object and placed there.
            decorationItem.GetComponent<DecorationAttachable>().AttachDecoration(parent.gameObject, decorationItemDetails.Position);
            decorationItem.GetComponent<DecorationAttachable>().PlaceDecoration();
        }
        // The saved position and scale are applied after attaching, so they are what the item ends
        // up with.
        decorationItem.transform.position = decorationItemDetails.Position;
        decorationItem.transform.localScale = decorationItemDetails.Scale;

        DecorationDurability durabilityComp = decorationItem.GetComponent<DecorationDurability>();
        if(durabilityComp != null)
        {
            durabilityComp.currentDurability = decorationItemDetails.Durability;
        }

        foreach (DecorationSlot slot in decorationItemDetails.Slots)
        {
            GameObject slotObject = null;
            // Inactive children are searched too. The first child whose name matches the slot name
            // is used, and slots with no match are skipped.
            foreach (var t in decorationItem.GetComponentsInChildren<Transform>(true))
            {
                if (t.name == slot.Name)
                {
                    slotObject = t.gameObject;
                    break;
                }
            }

            if(slotObject == null)
            {
                continue;
            }
            
            foreach (DecorationItem attachedItemDetails in slot.Decorations)
            {
                // Nested items are created one after another inside this coroutine, each with its
                // own short delay, while top-level items run as separate coroutines.
                yield return CreateDecorationItem(attachedItemDetails, floor, wall, true, slotObject.transform);
            }
        }
    }

    /// <summary>
    /// Every 10 seconds, asks for the rate prompt when the player is in the house, the character is
    /// not busy and no pop-up is open.
    /// </summary>
    IEnumerator RateAppTriggerCoroutine()
    {
        while(true)
        {
            yield return new WaitForSeconds(10);
            if (ManagerBase<HouseManager>.Instance.IsInHouse() &&
                !ManagerBase<CharacterManager>.Instance.IsCharacterBusy() &&
                ManagerBase<PopUpManager>.Instance.ActivePopUpCount == 0)
            {
                RateAppHandler.RequestTrigger();
            }

            // The enabled flag is checked after the request, so one request can still happen after
            // the manager is disabled.
            if (!SingletonComponent<RateAppManager>.Instance.IsEnabled)
            {
                yield break;
            }
        }
    }

    IEnumerator Start()
    {
        // Clears any touch target left from the previous scene and turns touch input back on.
        ManagerBase<TouchManager>.Instance.activeGameObject = null;
        ManagerBase<TouchManager>.Instance.lastActiveGameObject = null;
        ManagerBase<TouchManager>.Instance.EnableTouch(true);
        ManagerBase<TouchManager>.Instance.EnableTouchOnScene(true);
        ManagerBase<HouseManager>.Instance.activeRoomController = this;
        cameraInitialPosition = Camera.main.transform.position;

        if(charSpawnPoint == null)
        {
            charSpawnPoint = GameObject.FindGameObjectWithTag("SpawnPoint");
        }
                
        // Spawning the character runs alongside initialization and is not part of the requestCount
        // wait.
        StartCoroutine(PrepareCharacter());
        yield return StartCoroutine(Initialize());

        yield return new WaitForEndOfFrame();
        // IsReady becomes true only after initialization and after the loading observer reports
        // Done.
        yield return new WaitUntil(() => sceneLoadingObserver == null || sceneLoadingObserver.CurrentState == SceneLoadingObserver.State.Done);
        IsReady = true;

        // A null scene parameter makes AutoUseDecoration return at once.
        AutoUseDecoration(ManagerBase<GameManager>.Instance.GetSceneParameter<DecorationItem>("AutoUseDecoration"));
        StartCoroutine(RateAppTriggerCoroutine());
        if (ManagerBase<HouseManager>.Instance.IsInHouse())
        {
            SingletonComponent<TutorialManager>.Instance.StartTutorial(TutorialType.FirstTimeTutorial);
        }
    }

    /// <summary>
    /// If reinitialize is enabled it will also reinitialize wall&floor
    /// </summary>
    public IEnumerator Initialize(bool reinitialize = false)
    {
        // requestCount is reset here, so each call waits only for its own coroutines.
        isVisit = ManagerBase<VisitManager>.Instance.IsVisitMode();
        requestCount = 1;

        if (isVisit)
        {
            requestCount++;
            // Friend data must be there before anything reads it: the friend character here and
            // InitializeFriendRoom in InitializeRoom.
            yield return ManagerBase<VisitManager>.Instance.WaitForFriendData();
            StartCoroutine(PrepareFriendCharacter());
        }

        StartCoroutine(InitializeRoom(reinitialize));

        yield return new WaitUntil(() => requestCount == 0);
    }

    IEnumerator InitializeRoom(bool reinitialize)
    {
        RefreshRoomName(reinitialize);
        if (!reinitialize)
        {
            // Dictionary.Add throws on an existing key, so only the first initialization may take
            // this branch.
            bgGeneratorDict.Add(TiledItemType.WallPaper, Util.FindBackgroundGenerator(TiledItemType.WallPaper));
            bgGeneratorDict.Add(TiledItemType.FloorTile, Util.FindBackgroundGenerator(TiledItemType.FloorTile));
        }
        else
        {
            foreach(var kv in bgGeneratorDict)
            {
                kv.Value.ResetLoader();
            }
        }

        RoomType rType = RefreshRoomData();
        sceneLoadingObserver = NGUITools.AddMissingComponent<SceneLoadingObserver>(gameObject);
        // The observer waits for the room's item count plus two objects.
        sceneLoadingObserver.SetObjectsToLoad(room.GetItemCount() + 2); //1 floor 1 wall (+ 2 decorations that will be destroyed soon) Real decorations will be generated differently)

        yield return new WaitForEndOfFrame();
        
        // Wall and floor are refreshed one frame later, after the observer is in place.
        RefreshWallAndFloor(rType, out var wall, out var floor);
        CreateAllDecorations(floor, wall);

        // Side walls are built only once and only for indoor rooms. A reinitialize keeps the walls
        // already made.
        if (!reinitialize && rType == RoomType.Room)
        {
            GenerateSideWalls(wall);
        }

        ManagerBase<GameManager>.Instance.ChangeGameState(GameStateKeys.Action);
        ManagerBase<HouseManager>.Instance.RoomLoaded(this);
        if (reinitialize)
        {
            // A reinitialize puts the camera back where Start found it and moves the character to
            // its parent's origin.
            Camera.main.transform.position = cameraInitialPosition;
            ManagerBase<CharacterManager>.Instance.character.transform.localPosition = Vector3.zero;
        }
        // Lets Initialize finish once any friend character is also done.
        requestCount--;
    }

    private void RefreshRoomName(bool reinitialize)
    {
        if (reinitialize || string.IsNullOrEmpty(roomName))
        {
            roomName = ManagerBase<HouseManager>.Instance.ActiveRoomFilename;
        }
    }

    private RoomType RefreshRoomData()
    {
        RoomType type;
        // A visit always builds a normal room from the friend's data. Otherwise the room is found
        // by name among the active rooms, and its type comes from the room info collection.
        if (isVisit)
        {
            InitializeFriendRoom();
            type = RoomType.Room;
        }
        else
        {
            room = ManagerBase<HouseManager>.Instance.activeRooms.Find(r => r.Name == roomName);
            type = ManagerBase<HouseManager>.Instance.roomInfoCollection.GetRoomType(roomName);
            ManagerBase<HouseManager>.Instance.LoadFluxData(this);
        }

        return type;
    }

    private void RefreshWallAndFloor(RoomType rType, out BackgroundGenerator wall, out BackgroundGenerator floor)
    {
        // Indoor rooms get their wall regenerated with the saved wall tile. Exteriors reuse the
        // wall generator as it is.
        if (rType == RoomType.Room)
        {            
            wall = RefreshBackgroundGenerator(TiledItemType.WallPaper, room.Background.WallTileId);
        }
        else //Exterior
        {
            wall = GetBackgroundGenerator(TiledItemType.WallPaper);

            //Some fix just for skipping the wall part in IsObjectLoaded for exterior.
            wall.GetComponent<BackgroundGenerator>().SetObjectLoadedStateReady();
        }

        floor = RefreshBackgroundGenerator(TiledItemType.FloorTile, room.Background.FloorTileId);
        // Fits the wall to the floor's width in the wall's own scale. For example, a floor
        // collider 1 wide scaled 10, with a wall scale of 2, gives SetWidth(5).
        wall.SetWidth((floor.GetComponent<BoxCollider>().size.x * floor.transform.localScale.x) / wall.transform.localScale.x);
    }

    /// <summary>
    /// This method sets the room to last saved state (for room no edit mode)
    /// </summary>
    public void RevertToLastSavedState()
    {
        // Existing decorations are removed and then rebuilt from room.DecorationItems using the
        // registered wall and floor.
        DestroyAllDecorations();
        CreateAllDecorations();
    }

    private void CreateAllDecorations(BackgroundGenerator floor = null, BackgroundGenerator wall = null)
    {
        // Missing arguments fall back to the registered floor and wall generators.
        if (floor == null)
        {
            floor = GetBackgroundGenerator(TiledItemType.FloorTile);
        }
        if (wall == null)
        {
            wall = GetBackgroundGenerator(TiledItemType.WallPaper);
        }
        foreach (DecorationItem item in room.DecorationItems)
        {
            if (isVisit)
            {
                // A friend's items are all treated as finished DIY items.
                item.isDIYComplete = true;
            }
            // Each item gets its own coroutine, so top-level items load at the same time.
            StartCoroutine(CreateDecorationItem(item, floor.gameObject, wall.gameObject));
        }
    }

    private void InitializeEmptyRoom(string cheatPanelScene)
    {
        room = new Room();
        int roomWidth = 10;

        // A width from the "RoomWidth" scene parameter is used only for the "EmptyRoom" scene. It
        // is parsed with int.Parse, so non-numeric text throws.
        string cheatPanelRoomWidth = ManagerBase<GameManager>.Instance.GetSceneParameter<string>("RoomWidth");
        if (cheatPanelScene == "EmptyRoom" && cheatPanelRoomWidth != null)
        {
            roomWidth = int.Parse(cheatPanelRoomWidth);
            room.Background.Width = roomWidth;
        }

        // The first wallpaper and the first floor tile in the catalogue are used, stretched to
        // roomWidth.
        RefreshBackgroundGenerator(TiledItemType.WallPaper, ManagerBase<StorageManager>.Instance.tiledItemCollection.TiledItemList.Find(t => t.Type == TiledItemType.WallPaper).ItemInfo.Id, roomWidth);        
        RefreshBackgroundGenerator(TiledItemType.FloorTile, ManagerBase<StorageManager>.Instance.tiledItemCollection.TiledItemList.Find(t => t.Type == TiledItemType.FloorTile).ItemInfo.Id, roomWidth);        
    }

    private void InitializeFriendRoom()
    {
        // The friend's room is read from the "Room1" entry. Only its background and the
        // decorations that pass CheckXml are copied into a new Room.
        FluxRoomData friendRoom = ManagerBase<VisitManager>.Instance.activeFriendUserData.GetUserData<FluxRoomData>("Room1");
        room = new Room();
        room.Background.FloorTileId = friendRoom.FloorTileId;
        room.Background.WallTileId = friendRoom.WallTileId;
        room.Background.Width = friendRoom.Width;

        room.DecorationItems.Clear();
        foreach (KeyValuePair<string, FluxRoomDecorationInfoData> kv in friendRoom.Decors)
        {
            DecorationItem decoration = new DecorationItem(kv.Value);
            if (decoration.CheckXml())
            {
                room.DecorationItems.Add(decoration);
            }
        }
    }

    public IEnumerator ResetRoom()
    {
        // Decorations are destroyed first, then surprise items one frame later.
        DestroyAllDecorations();
        yield return null;
        DestroySurpriseItems();
    }

    private void DestroyAllDecorations()
    {
        GameObject[] activeDecorations = GameObject.FindGameObjectsWithTag("Decoration");
        foreach (GameObject activeDecorationGO in activeDecorations)
        {
            DecorationItemController activeDecorationCtrl = activeDecorationGO.GetComponent<DecorationItemController>();
            // Regular decorations are removed through their controller. Trial decorations and
            // tagged objects without a controller are destroyed immediately.
            if (activeDecorationCtrl != null && !activeDecorationCtrl.isTrialDecoration)
            {
                activeDecorationCtrl.DestroyDecoration(false);
            }
            else
            {
                DestroyImmediate(activeDecorationGO);
            }
        }
    }

    private void DestroySurpriseItems()
    {
        // Removes every surprise item in the scene, not just those in this room's slots.
        SurpriseItemController[] surpriseItems = FindObjectsOfType<SurpriseItemController>();
        foreach (SurpriseItemController item in surpriseItems)
        {
            DestroyImmediate(item.gameObject);
        }
    }

    private IEnumerator PrepareCharacter()
    {
        // The character must be in the scene before its player controller is added.
        yield return ManagerBase<CharacterManager>.Instance.AddCharacterToScene();
        yield return ManagerBase<CharacterManager>.Instance.AddPlayerController();
        ManagerBase<CharacterManager>.Instance.character.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        // Dragging the character is turned off while visiting a friend.
        ManagerBase<CharacterManager>.Instance.character.GetComponent<PlayerController>().isDragEnabled = !isVisit;
    }

    private IEnumerator PrepareFriendCharacter()
    {
        string friendId = ManagerBase<GameManager>.Instance.GetSceneParameter<string>("FriendId");
        if (friendId != null)
        {
            FriendInteractionController frController = FindObjectOfType<FriendInteractionController>();
            // Nothing is spawned if a friend object for the same friend id already exists.
            if (frController == null || frController.FriendId != friendId)
            {
                FluxCharacterPartsData charPartsData = ManagerBase<VisitManager>.Instance.activeFriendUserData.GetUserData<FluxCharacterPartsData>("CharacterParts");
                yield return ManagerBase<CharacterManager>.Instance.GenerateCustomEvlevo(charPartsData, false, npcGO => {
                    // The friend is placed under the spawn point, one unit along x, turned 180
                    // degrees, at the player's 0.9 scale.
                    npcGO.transform.parent = charSpawnPoint.transform;
                    npcGO.ResetLocalTransform();
                    npcGO.transform.SetLocalPositionX(1);
                    npcGO.transform.Rotate(0, 180, 0);
                    npcGO.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);

                    DynamicAnimationController idleAnimController = npcGO.GetComponent<DynamicAnimationController>();
                    if (idleAnimController != null)
                    {
                        idleAnimController.PlayWithDelay("idle_default", 0);
                    }

                    FriendInteractionController friendInteractionController = NGUITools.AddMissingComponent<FriendInteractionController>(npcGO);
                    friendInteractionController.FriendId = friendId;

                    PlayMakerFSM playmakerScript = npcGO.AddComponent<PlayMakerFSM>();
                    FsmTemplate template = Resources.Load<FsmTemplate>("PMTemplates/FriendFSMTemplate");
                    playmakerScript.SetFsmTemplate(template);
                    playmakerScript.FsmName = "FriendFSM";

                    NGUITools.AddMissingComponent<LocatorController>(npcGO);
                    // The friend-click tutorial is started only when the visited friend is not a
                    // custom Evlevo.
                    if (!ManagerBase<CustomEvlevoManager>.Instance.IsCustomEvlevo(ManagerBase<VisitManager>.Instance.activeFriendId))
                    {
                        TutorialObject tutorialObject = NGUITools.AddMissingComponent<TutorialObject>(npcGO);
                        tutorialObject.Type = TutorialObjectType.FriendClick;
                        tutorialObject.FocusDirection = DirectionType.Down;
                        SingletonComponent<TutorialManager>.Instance.StartTutorial(TutorialType.FirstVisitTutorial);
                    }

                    AnimationLoopController animLoopController = npcGO.AddComponent<AnimationLoopController>();
                    animLoopController.LoopType = AnimationLoopType.Friend_Idle;
                });
            }
        }        
        // Decremented whether or not a friend was spawned, so Initialize's wait still ends.
        requestCount--;
    }

    private void GenerateSideWalls(BackgroundGenerator wall)
    {
        StartCoroutine(GenerateSideWallsRoutine(wall));
    }

    private IEnumerator GenerateSideWallsRoutine(BackgroundGenerator wall)
    {
        // Until the wall generator is initialized, this checks again each frame by starting a
        // fresh coroutine through GenerateSideWalls.
        if (wall.IsInitialized())
        {
            Transform wallTransform = wall.transform;
            GameObject leftWall = Instantiate(wall.gameObject);
            Transform leftWallTransform = leftWall.transform;
            // The copies keep only the mesh look. Generation, scrolling and load tracking are
            // removed from them.
            Util.SafetyDestroyComponentImmediate(leftWall.GetComponent<BackgroundGenerator>());
            Util.SafetyDestroyComponentImmediate(leftWall.GetComponent<ScrollOverBackground>());
            Util.SafetyDestroyComponentImmediate(leftWall.GetComponent<IsObjectLoaded>());

            leftWall.name = "LeftWall";
            // Each side wall is a thin panel, 0.001 deep, turned 90 degrees. It sits at minus half
            // the wall's x scale, pushed forward by half its length minus 3.5. For example, a
            // scale of 10 gives x = -5 and z = wall z + 1.5.
            leftWallTransform.localScale = new Vector3(wallTransform.localScale.x, wallTransform.localScale.y, 0.001f);
            leftWallTransform.eulerAngles = new Vector3(0, 90, 0);
            leftWallTransform.transform.position = new Vector3(-wallTransform.localScale.x / 2, wallTransform.position.y,
                wallTransform.position.z + (leftWallTransform.localScale.x / 2 - 3.5f));
            GameObject sideWallCover = Resources.Load<GameObject>("Prefabs/Rooms/SideWall");
            GameObject leftWallCover = sideWallCover == null ? null : Instantiate(sideWallCover);
            if (leftWallCover != null)
            {
                // The cover sits 0.5 units plus half the panel depth outside the side wall and is
                // flipped 180 degrees about z.
                leftWallCover.transform.position = new Vector3(leftWallTransform.position.x - 0.5f - leftWallTransform.localScale.z / 2, leftWallTransform.position.y, leftWallTransform.position.z);
                leftWallCover.transform.localEulerAngles += new Vector3(0, 0, 180);
            }
                
            GameObject rightWall = Instantiate(wall.gameObject);
            Transform rightWallTransform = rightWall.transform;
            Util.SafetyDestroyComponentImmediate(rightWall.GetComponent<BackgroundGenerator>());
            Util.SafetyDestroyComponentImmediate(rightWall.GetComponent<ScrollOverBackground>());
            Util.SafetyDestroyComponentImmediate(rightWall.GetComponent<IsObjectLoaded>());

            rightWall.name = "RightWall";
            rightWallTransform.localScale = new Vector3(wallTransform.localScale.x, wallTransform.localScale.y, 0.001f);
            // The right wall mirrors the left one: turned 270 degrees, at plus half the wall's x
            // scale, with its cover outside on the +x side.
            rightWallTransform.eulerAngles = new Vector3(0, 270, 0);
            rightWallTransform.transform.position = new Vector3(wallTransform.localScale.x / 2, wallTransform.position.y,
                wallTransform.position.z + (rightWallTransform.localScale.x / 2 - 3.5f));
            GameObject rightWallCover = sideWallCover == null ? null : Instantiate(sideWallCover);
            if (rightWallCover != null)
            {
                rightWallCover.transform.position = new Vector3(rightWallTransform.position.x + 0.5f + rightWallTransform.localScale.z / 2, rightWallTransform.position.y, rightWallTransform.position.z);
                rightWallCover.transform.localEulerAngles += new Vector3(0, 0, 180);
            }

            // Parenting happens after the world positions are set. Setting transform.parent keeps
            // world position, so the walls and covers stay in place and then move with the wall.
            rightWallTransform.parent = wallTransform;
            if (rightWallCover != null)
                rightWallCover.transform.parent = wallTransform;
            leftWallTransform.parent = wallTransform;
            if (leftWallCover != null)
                leftWallCover.transform.parent = wallTransform;
        } else
        {
            yield return null;
            GenerateSideWalls(wall);
        }
    }
}
