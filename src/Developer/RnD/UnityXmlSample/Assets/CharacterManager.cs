/*
 * Builds, owns and drives the single player character, and also generates separate customized
 * characters from a shared base model. InitializeManager loads four XML collections and the eye
 * material, clones the base template into character, and attaches the config controller and
 * PlayMaker FSMs. Only after that does it start CheckManagerReady, which marks the manager ready
 * once the config controller reports ready. Scene code then attaches movement components through
 * AddPlayerController, AddTownCenterControllers or GetEvlevoForFarm, and DetachCharacterFromParent
 * strips them again. Busy and interaction checks compare the active state name of PlayerFsm
 * against three fixed state lists, while GetCharacterForUi and SetUiState move the character into
 * and out of UI use, sharing takenPosition and wasDetachedBeforeUi.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FluxCore;
using HutongGames.PlayMaker;
using Pathfinding;
using Pathfinding.RVO;
using UnityEngine;

public class CharacterManager : ManagerBase<CharacterManager>
{
    #region ObjectReferences

    /// <summary>
    /// These four collections are assigned by the XML load callbacks in InitializeManager and stay
    /// null until that method passes its counter wait.
    /// </summary>
    public ActionCollection actionCollection;

    public AnimationLoopCollection animatitonLoopCollection;

    public AnimationInfoCollection animInfoCollection;

    public AnimatableItemCollection animItemCollection;

    /// <summary>
    /// The main character, which ReplaceMainCharacter can swap out; most methods poll until it is
    /// non-null rather than assume it exists.
    /// </summary>
    public GameObject character;

    /// <summary>
    /// Config controller of character; IsCharacterReady, AddCharacterToScene and CheckManagerReady
    /// treat its IsReady as the gate for using the character.
    /// </summary>
    public CharacterConfigController charConfigController;

    /// <summary>
    /// State names in which the character counts as idle; IsCharacterBusy reports busy for an
    /// active character whose FSM state is not in this list.
    /// </summary>
    private static List<string> NonBusyStates = new List<string>(new[] {
        "CharacterBubble",
        "Hidden",
        "Idle",
        "MoveToFriend",
        "MoveToPosition"
    });

    /// <summary>
    /// States in which IsCharacterInteractable returns true; any state in InteruptableStates also
    /// qualifies, so CharacterBubble and MoveToDecoration pass through both paths.
    /// </summary>
    private static List<string> InteractableStates = new List<string>(new[] {
        "CharacterBubble",
        "Hidden",
        "Idle", 
        "ItemInteraction", 
        "ItemInteractionExit",
        "MoveToDecoration",
        "MoveToFriend",
        "MoveToPosition"
    });

    /// <summary>
    /// States checked by IsCharacterInteruptableState; CharacterAnimate, GestureBegin and the two
    /// knock-out states are interactable only through this list.
    /// </summary>
    private static List<string> InteruptableStates = new List<string>(new[]
    {
        "CharacterBubble",
        "CharacterAnimate",
        "GestureBegin",
        "CharacterKnockedOutFirstPart",
        "CharacterKnockedOutSecondPart",
        "MoveToDecoration"
    });

    #endregion

    #region Ui Fields

    /// <summary>
    /// Set when GetCharacterForUi had to activate an inactive character, so SetUiState(false) can
    /// deactivate it again.
    /// </summary>
    private bool wasDetachedBeforeUi = false;

    /// <summary>
    /// World position recorded when the UI first takes the character; Vector3.zero means nothing is
    /// recorded, so a character taken exactly at the origin is re-recorded on every call.
    /// </summary>
    private Vector3 takenPosition = Vector3.zero;

    #endregion

    #region BaseCharacterFields

    /// <summary>
    /// Loaded in InitializeManager and handed to each config controller, both the main one and the
    /// generated ones.
    /// </summary>
    private Material eyeBaseMaterial;

    /// <summary>
    /// Loaded once from the base model bundle and cloned for every character; it stays null until
    /// the first InitializeCharacterBase call finishes loading.
    /// </summary>
    private GameObject evlevoBaseTemplate;

    #endregion

    #region Properties

    public PlayMakerFSM PlayerFsm { get; private set; }

    #endregion

    #region BaseOverrides

    protected override void OnDestroy()
    {
        // The character is destroyed immediately, then each animation bundle is unloaded with
        // true, which also unloads assets already loaded from it, before the base teardown runs.
        DestroyImmediate(character);

        foreach (AnimationInfo animationInfo in animInfoCollection.AnimationList)
        {
            if (animationInfo != null && animationInfo.assetBundle != null)
                animationInfo.assetBundle.Unload(true);
        }

        base.OnDestroy();
    }

    #endregion

    #region Public Methods	

    public IEnumerator GenerateCustomEvlevo(FluxCharacterPartsData fluxCharacterData, bool randomize = false, 
        Action<GameObject> callback = null, bool updateWhenOffScreen = false)
    {
        // Fetches the item list for the parts data from WardrobeManager and passes both on;
        // because the parts data is non-null, the generator regenerates from the parts data.
        List<CustomizableItem> itemList = ManagerBase<WardrobeManager>.Instance.GetCustomizableItems(fluxCharacterData);
        yield return GenerateCustomEvlevo(fluxCharacterData, itemList, randomize, callback, updateWhenOffScreen);
    }

    public IEnumerator GenerateCustomEvlevo(List<CustomizableItem> customizableItems, bool randomize = false, 
        Action<GameObject> callback = null, bool updateWhenOffScreen = false)
    {
        // Passes no parts data, so the given item list, or a random list when randomize is set,
        // drives regeneration.
        yield return GenerateCustomEvlevo(null, customizableItems, randomize, callback, updateWhenOffScreen);
    }

    /// <summary>
    /// Clones the base template into a new object apart from the main character, waits for its
    /// config controller, regenerates it, adds an animation controller and plays the idle pose. The
    /// caller receives the object only through callback, and each yield return of a nested
    /// IEnumerator runs it to completion before the next step.
    /// </summary>
    private IEnumerator GenerateCustomEvlevo(FluxCharacterPartsData fluxCharacterData, 
        List<CustomizableItem> customizableItems, bool randomize = false, Action<GameObject> callback = null, 
        bool updateWhenOffScreen = false)
    {
        GameObject generatedCharGO = null;

        // The callback runs inside InitializeCharacterBase before it finishes, so generatedCharGO
        // is already set when the next line runs.
        yield return InitializeCharacterBase((charGO) =>
        {
            generatedCharGO = charGO;
        });

        var genCharController = NGUITools.AddMissingComponent<CharacterConfigController>(generatedCharGO);
        // The eye material is copied from the manager, so InitializeManager must have loaded it
        // before generation or the clone receives null.
        genCharController.eyeBaseMaterial = this.eyeBaseMaterial;
        genCharController.updateWhenOffScreen = updateWhenOffScreen;

        yield return new WaitUntil(()=>
        {
            return genCharController.IsReady();
        });

        if (fluxCharacterData != null)
        {
            yield return genCharController.RegenerateCharacter(fluxCharacterData);
        }
        else
        {
            List<CustomizableItem> itemList = new List<CustomizableItem>();

            // With randomize set, the passed list is ignored and the items become one random dress
            // list, one random body part list and one random set, each converted to
            // CustomizableItem.
            if (randomize)
            {
                itemList.AddRange(ManagerBase<WardrobeManager>.Instance.GetRandomDressList().ConvertAll(Extensions.ConvertItem<CustomizableItem>));
                itemList.AddRange(ManagerBase<WardrobeManager>.Instance.GetRandomBodyPartList(false).ConvertAll(Extensions.ConvertItem<CustomizableItem>));
                itemList.Add(ManagerBase<WardrobeManager>.Instance.GetRandomSet().ConvertItem<CustomizableItem>());
            }
            else
            {
                // customizableItems must be non-null here, because AddRange throws
                // ArgumentNullException on null.
                itemList.AddRange(customizableItems);
            }

            yield return genCharController.RegenerateCharacter(itemList);

            LogManager.Instance.log("CustomizableItem Count :"+itemList.Count);
        }

        //after regeneration asset bundles have to been refreshed, so it's not null
        yield return new WaitUntil(() =>
        {
            return genCharController != null && genCharController.IsReady();
        });

        // Uses AddComponent rather than AddMissingComponent, so every generated clone gets its own
        // freshly added controller.
        var genCharAC = generatedCharGO.AddComponent<DynamicAnimationController>();

        //~ GenerationRegenerationFix
        yield return new WaitForEndOfFrame();

        genCharAC.PlayAnimation("idle_default");

        // SetReady on IsObjectLoaded is reached only when a callback was passed; without a
        // callback the object is not marked ready here.
        if(callback != null)
        {
            callback(generatedCharGO);
            if(generatedCharGO.GetComponent<IsObjectLoaded>() != null)
                generatedCharGO.GetComponent<IsObjectLoaded>().SetReady();
        }
            
    }

    public CharacterConfig GetCurrentActiveConfig()
    {
        return charConfigController.charConfig;
    }

    /// <summary>
    /// Returns a new list, so callers can change it without touching the controller's own list;
    /// when included, the skin controller is always last.
    /// </summary>
    public List<CharacterPartController> GetActivePartControllerList(bool includeSkin = true)
    {
        List<CharacterPartController> partControllers = new List<CharacterPartController>();

        partControllers.AddRange(charConfigController.partControllerList);
        if (includeSkin)
        {
            partControllers.Add(charConfigController.skinPartController);
        }

        return partControllers;
    }

    /// <summary>
    /// Places a tagged SpawnPoint object at the given position and starts AddCharacterToScene,
    /// which later finds it by tag and parents the character to it. The three components are added
    /// right away, before that coroutine has moved the character, so character must already be
    /// non-null here.
    /// </summary>
    public GameObject GetEvlevoForFarm(Vector3 spawnPosition)
    {
        GameObject testGameObject = new GameObject("SpawnPoint");
        testGameObject.transform.position = spawnPosition;
        testGameObject.tag = "SpawnPoint";

        StartCoroutine(AddCharacterToScene());

        character.AddComponent<FarmPlayerController>();
        character.AddComponent<Seeker>();
        character.AddComponent<SimpleSmoothModifier>();

        return character;
    }

    /// <summary>
    /// Loads the template on first use, then clones it; the clone is handed out only through
    /// callback.
    /// </summary>
    public IEnumerator InitializeCharacterBase(Action<GameObject> callback)
    {
        if (evlevoBaseTemplate == null)
        {
            yield return InitializeCharacterBase();
        }

        var characterGO = Instantiate(evlevoBaseTemplate);
        characterGO.name = "Evlevo";

        if (callback != null)
        {
            callback(characterGO);
        }
    }

    public IEnumerator RandomizeCharacter()
    {
        yield return charConfigController.RandomizeCharacter();
    }

    /// <summary>
    /// A null argument is ignored; otherwise the new object becomes character, supplies the config
    /// controller, and has its local position reset to zero under whatever parent it has.
    /// </summary>
    public void ReplaceMainCharacter(GameObject newCharacter)
    {
        if (newCharacter != null)
        {
            character = newCharacter;
            charConfigController = newCharacter.GetComponent<CharacterConfigController>();
            character.transform.localPosition = Vector3.zero;
        }
    }

    #endregion

    #region Private & Protected Methods

    private IEnumerator CheckManagerReady()
    {
        // Polls every frame until the character and its config controller exist and report ready.
        // It then saves the config as last saved with false, and only after that marks the manager
        // ready, so readiness follows this coroutine rather than the return of InitializeManager.
        yield return new WaitUntil(() =>
        {
            return character != null
            && charConfigController != null
            && charConfigController.IsReady();
        });

        //~ GenerationRegenerationFix
        charConfigController.UpdateLastSavedConfig(false);

        SetManagerReady();
    }

    private IEnumerator InitializeCharacterBase()
    {
        // Loads the base model bundle through AssetBundleManager and stores its GameObject asset
        // of the same name as the template.
        yield return SingletonComponent<AssetBundleManager>.Instance.GetAssetBundle("model_evlevo_characterbase", (AssetBundle ab) =>
        {
            evlevoBaseTemplate = ab.LoadAsset("model_evlevo_characterbase", typeof(GameObject)) as GameObject;
        });
    }

    private void Start()
    {
        Init();
    }

    public override IEnumerator InitializeManager()
    {
        // The four XML loads run in parallel, and each callback raises initializedBundleCounter;
        // the wait below blocks until all four have arrived before anything uses the collections.
        SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<ActionCollection>("Actions", (ActionCollection loadedActionsCollection) =>
        {
            actionCollection = loadedActionsCollection;
            initializedBundleCounter++;
        });

        SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<AnimationInfoCollection>("Animations", (AnimationInfoCollection loadedAnimationCollection) =>
        {
            animInfoCollection = loadedAnimationCollection;
            initializedBundleCounter++;
        });

        SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<AnimationLoopCollection>("AnimationLoopCollection", (AnimationLoopCollection loadedAnimatitonLoopCollection) =>
        {
            animatitonLoopCollection = loadedAnimatitonLoopCollection;
            initializedBundleCounter++;
        });

        SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<AnimatableItemCollection>("AnimatableItems", (AnimatableItemCollection loadedItems) =>
        {
            animItemCollection = loadedItems;
            initializedBundleCounter++;
        });


        yield return new WaitUntil(() =>
        {
            return initializedBundleCounter == 4;
        });

        // GameManager must be active before its materialInfoCollection is read for the eye
        // material.
        yield return ManagerBase<GameManager>.WaitForActivation();

        // Counts the two parallel requests below, the eye material and the character clone, and
        // each callback decrements it. For example, if the clone arrives first the counter goes
        // from 2 to 1, then to 0 when the material loads, and the wait resumes.
        int requestCounter = 2;

        MaterialInfo eyeBaseMatInfo = GameManager.Instance.materialInfoCollection.GetMaterialInfo(DressUpConstants.eyeBaseMaterial);
        StartCoroutine(CharacterPartStorage.GetCharacterMaterial(eyeBaseMatInfo.AssetName, (mat) =>
        {
            eyeBaseMaterial = mat;
            requestCounter--;
        }));

        StartCoroutine(InitializeCharacterBase((characterGO) =>
        {
            character = characterGO;
            requestCounter--;
        }));

        yield return new WaitUntil(() =>
        {
            return requestCounter == 0;
        });

        charConfigController = NGUITools.AddMissingComponent<CharacterConfigController>(character);
        // isBaseCharacter is set true only here, never on clones from GenerateCustomEvlevo.
        charConfigController.isBaseCharacter = true;
        charConfigController.eyeBaseMaterial = eyeBaseMaterial;

        // The gesture FSM is added on every run, whereas the main CharacterFSM below is added only
        // while PlayerFsm is still null.
        var characterGestureFSM = character.AddComponent<PlayMakerFSM>();
        characterGestureFSM.SetFsmTemplate(Resources.Load<FsmTemplate>("PMTemplates/CharacterGestureFSMTemplate"));
        characterGestureFSM.FsmName = "CharacterGestureFSM";

        // RefreshEvlevo runs only after WardrobeManager is active.
        yield return ManagerBase<WardrobeManager>.WaitForActivation();
        yield return charConfigController.RefreshEvlevo();

        actionCollection.LoadAllInGameActions();

        charConfigController.BuyUnboughts();

        character.tag = "Player";
        // PlayerFsm is created only once; if it already exists, that existing FSM is kept.
        if (PlayerFsm == null)
        {
            PlayerFsm = character.AddComponent<PlayMakerFSM>();

            FsmTemplate template = Resources.Load<FsmTemplate>("PMTemplates/CharacterFSMTemplate");
            PlayerFsm.SetFsmTemplate(template);
            PlayerFsm.FsmName = "CharacterFSM";
        }

        // This coroutine and CheckManagerReady are started without being awaited, so
        // InitializeManager returns while both still run.
        StartCoroutine(AddDynamicAnimationController());

        // The character is a root object here because it was instantiated without a parent, which
        // DontDestroyOnLoad requires.
        DontDestroyOnLoad(character);

        StartCoroutine(CheckManagerReady());

        LogManager.Instance.log(FluxUtils.stringArrayToString(new string[] {
            actionCollection.ActionList.Count.ToString(),
            " Actions Loaded"
        }), LogPriority.Low);

    }

    public override void InitializeRequiredBundles()
    {
        // Lists the bundles this manager needs: the four XML collections, two skin materials, the
        // eye material and the base model that InitializeManager loads.
        prioritizedBundles.Add("Actions");
        prioritizedBundles.Add("Animations");
        prioritizedBundles.Add("AnimatableItems");
        prioritizedBundles.Add("AnimationLoopCollection");
        prioritizedBundles.Add("mat_evlevo_bodypart_skin_yellow");
        prioritizedBundles.Add("mat_evlevo_bodypart_skin_light");
        prioritizedBundles.Add(DressUpConstants.eyeBaseMaterial);
        prioritizedBundles.Add("model_evlevo_characterbase");
    }

    public IEnumerator AddCharacterToScene()
    {
        // Polls every 0.1 seconds until the character exists and its config controller is ready,
        // then parents it to the first object tagged SpawnPoint, resets its scale and local
        // position, turns it 180 degrees around Y and activates it.
        while (character == null || charConfigController.IsReady() == false)
        {
            yield return new WaitForSeconds(0.1f);
        }

        GameObject spawnPoint = GameObject.FindGameObjectWithTag("SpawnPoint");
        character.transform.parent = spawnPoint.transform;
        character.transform.localScale = Vector3.one;
        character.transform.localPosition = Vector3.zero;
        character.transform.rotation = Quaternion.Euler(0, -180, 0);
        character.SetActive(true);

        //sometimes when you play the animation the pose fades in...
        //calling play will resample the animation at time 0

        CameraScrollController cameraScrollController = Camera.main.GetComponent<CameraScrollController>();
        
        if (cameraScrollController != null)
        {
            // Registers the PlayerController with the camera scroller; DetachCharacterFromParent
            // removes the same delegate.
            cameraScrollController.AddDelegate(character.GetComponent<PlayerController>());
        }

        var anim = character.GetComponent<Animation>();
        if (anim != null && anim.isPlaying == false)
        {
            character.GetComponent<Animation>().Play(PlayMode.StopAll);
        }
    }

    public IEnumerator AddDynamicAnimationController()
    {
        while (character == null)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // The old controller is removed with DestroyImmediate because Destroy is deferred to the
        // end of the frame, and AddMissingComponent would then find and reuse the old one instead
        // of adding a fresh one flagged as main character.
        DynamicAnimationController animComp = character.GetComponent<DynamicAnimationController>();
        if (animComp != null)
            DestroyImmediate(animComp);

        animComp = NGUITools.AddMissingComponent<DynamicAnimationController>(character);
        animComp.isMainCharacter = true;
    }
    /// <summary>
    /// Waits for the character, then adds the walking and interaction components if they are
    /// missing and configures an RVO controller with mask 0. PlayerFsm must already exist, since
    /// SceneChanged is sent on it at the end.
    /// </summary>
    public IEnumerator AddPlayerController()
    {
        while (character == null)
        {
            yield return new WaitForSeconds(0.1f);
        }

        NGUITools.AddMissingComponent<PlayerController>(character);
        NGUITools.AddMissingComponent<PlayerInteractionController>(character);
        NGUITools.AddMissingComponent<CharacterIdleTeleportController>(character);
        NGUITools.AddMissingComponent<AnimationLoopController>(character);
        RVOController rvoController = NGUITools.AddMissingComponent<RVOController>(character);
        rvoController.radius = 0.35f;
        // A max speed of 1.6 here is double the 0.8 that AddTownCenterControllers uses.
        rvoController.maxSpeed = 1.6f;
        rvoController.height = 0.3f;
        rvoController.locked = false;
        rvoController.lockWhenNotMoving = true;
        rvoController.agentTimeHorizon = 2.0f;
        rvoController.neighbourDist = 2.0f;
        rvoController.maxNeighbours = 10;
        rvoController.mask = 0;
        rvoController.layer = RVOLayer.DefaultAgent;
        rvoController.center = new Vector3(0, -0.05f, 0);
        
        PlayerFsm.SendEvent("SceneChanged");
    }

    /// <summary>
    /// Town-center setup: a Seeker that snaps path ends to the closest node, a funnel modifier, a
    /// slower RVO controller that collides with all RVO layers, an RVO agent, and
    /// PlayerControllerRVO, which starts the idle animation.
    /// </summary>
    public IEnumerator AddTownCenterControllers()
    {
        while (character == null)
        {
            yield return new WaitForSeconds(0.1f);
        }

        int _everythingMask = LayerMask.NameToLayer("Everything");

        Seeker seeker = NGUITools.AddMissingComponent<Seeker>(character);
        seeker.startEndModifier.exactStartPoint = StartEndModifier.Exactness.ClosestOnNode;
        seeker.startEndModifier.exactEndPoint = StartEndModifier.Exactness.ClosestOnNode;

        seeker.startEndModifier.useRaycasting = false;
        seeker.startEndModifier.mask = _everythingMask;
        seeker.startEndModifier.useGraphRaycasting = true;

        NGUITools.AddMissingComponent<FunnelModifier>(character);

        RVOController rvoController = NGUITools.AddMissingComponent<RVOController>(character);
        rvoController.radius = 0.35f;
        rvoController.maxSpeed = 0.8f;
        rvoController.height = 0.3f;
        rvoController.locked = false;
        rvoController.lockWhenNotMoving = true;
        rvoController.agentTimeHorizon = 2.0f;
        rvoController.neighbourDist = 2.0f;
        rvoController.maxNeighbours = 10;
        rvoController.mask = _everythingMask;
        rvoController.layer = RVOLayer.DefaultAgent;

        // Starts at DefaultAgent and ORs in every other RVOLayer value, so collidesWith ends up as
        // the union of all values of the enum.
        RVOLayer rvoEverythingLayer = RVOLayer.DefaultAgent;
        foreach (RVOLayer item in Enum.GetValues(typeof(RVOLayer)))
        {
            if (item != RVOLayer.DefaultAgent)
            {
                rvoEverythingLayer = rvoEverythingLayer | item;
            }
        }

        rvoController.collidesWith = rvoEverythingLayer;
        rvoController.center = new Vector3(0, 0.15f, 0);
        rvoController.enableRotation = true;
        rvoController.rotationSpeed = 30;

        RVOAgent rvoAgent = NGUITools.AddMissingComponent<RVOAgent>(character);
        rvoAgent.repathRate = 0.3f;
        rvoAgent.moveNextDist = 1;

        PlayerControllerRVO playerRVO = NGUITools.AddMissingComponent<PlayerControllerRVO>(character);
        playerRVO.PlayAnimation("idle_default");

    }

    /// <summary>
    /// Undoes the scene setup: it unlocks menus, deactivates animatable items, unparents the
    /// character and keeps it across loads, removes the camera delegate, deactivates it, and
    /// removes the movement and controller components the setup methods add.
    /// </summary>
    public void DetachCharacterFromParent()
    {
        if (character != null)
        {
            UIManager.Instance.UnlockAllMenu();
            charConfigController.DeactivateAllAnimatableItems();

            // Unparenting has to come first because DontDestroyOnLoad works only on root objects.
            character.transform.SetParent(null);   // detaches hierarchy
            DontDestroyOnLoad(character);

            CameraScrollController cameraScrollController = Camera.main != null ? Camera.main.GetComponent<CameraScrollController>() : null;

            if (cameraScrollController != null)
            {
                // This runs while PlayerController still exists, since that component is destroyed
                // a few lines below.
                cameraScrollController.RemoveDelegate(character.GetComponent<PlayerController>());
            }

            character.SetActive(false);

            Util.SafetyDestroyComponent(character.GetComponent<PlayerControllerRVO>());
            Util.SafetyDestroyComponent(character.GetComponent<AnimationLoopController>());
            Util.SafetyDestroyComponent(character.GetComponent<CharacterIdleTeleportController>());
            Util.SafetyDestroyComponent(character.GetComponent<PlayerController>());
            Util.SafetyDestroyComponent(character.GetComponent<PlayerInteractionController>());
            Util.SafetyDestroyComponent(character.GetComponent<NPCController>());
            Util.SafetyDestroyComponent(character.GetComponent<RVOAgent>());
            Util.SafetyDestroyComponent(character.GetComponent<RVOController>());
            Util.SafetyDestroyComponent(character.GetComponent<FunnelModifier>());
            Util.SafetyDestroyComponent(character.GetComponent<Seeker>());
            Util.SafetyDestroyComponent(character.GetComponent<FarmPlayerController>());
            Util.SafetyDestroyComponent(character.GetComponent<SimpleSmoothModifier>());
        }
    }

    public void EnableCharacter(bool enable)
    {
        // Calls are ignored while the character is busy and also before it is ready, because
        // IsCharacterBusy returns true then; an inactive, ready character is never busy, so it can
        // always be re-enabled.
        if (character != null && IsCharacterBusy() == false)
        {
            PlayerController playerControllerScript = character.GetComponent<PlayerController>();
            if (playerControllerScript != null)
            {
                character.GetComponent<PlayerController>().FinishPositionUpdater();
            }
            character.SetActive(enable);
        }
    }

    /// <summary>
    /// Checks state
    /// </summary>
    /// <returns></returns>
    public bool IsCharacterBusy()
    {
        // A missing or unready character counts as busy, the opposite default to the two
        // interaction checks below, which return false.
        if (!IsCharacterReady())
            return true;

        // For example, an active character in MoveToPosition is not busy while one in
        // ItemInteraction is; an inactive character is not busy whatever its state.
        return character.activeInHierarchy == true 
            && CharacterManager.NonBusyStates.Contains(PlayerFsm.ActiveStateName) == false;
    }

    public bool IsCharacterInteractable()
    {
        if (!IsCharacterReady())
            return false;

        return CharacterManager.InteractableStates.Contains(PlayerFsm.ActiveStateName) || IsCharacterInteruptableState();
    }

    public bool IsCharacterInteruptableState()
    {
        if (!IsCharacterReady())
            return false;

        return CharacterManager.InteruptableStates.Contains(PlayerFsm.ActiveStateName);
    }

    public bool CompareState(string stateName)
    {
        // Unlike the checks above, this does not test readiness, so PlayerFsm must already exist
        // or the access throws.
        return PlayerFsm.ActiveStateName == stateName;
    }

    #region UI STATE FUNCTIONS

    private bool IsCharacterReady()
    {
        // Assumes charConfigController is set whenever character is.
        return character != null && charConfigController.IsReady();
    }

    /// <summary>
    /// Fits a box collider around the body, head and dress-body renderers, using their shared mesh
    /// bounds in mesh space. The bounds start as a zero box at the origin, so the origin is always
    /// inside: meshes spanning y from 0.2 to 1.0 give a size y of 1.0 and a center y of 0.5.
    /// </summary>
    private void AddBoxCollider(GameObject targetCharacter)
    {
        BoxCollider collider = NGUITools.AddMissingComponent<BoxCollider>(targetCharacter);

        Bounds boxColliderOriginalBounds = new Bounds(Vector3.zero, Vector3.zero);
        SkinnedMeshRenderer[] renderers = targetCharacter.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer renderer in renderers)
        {
            if (renderer.name.StartsWith("evlevo_base")
            || renderer.name.StartsWith("head_base")
            || renderer.name.StartsWith("evlevo_dress_body"))
            {
                boxColliderOriginalBounds.Encapsulate(renderer.sharedMesh.bounds);
            }
        }

        collider.size = boxColliderOriginalBounds.size;
        collider.center = boxColliderOriginalBounds.center;
    }

    /// <summary>
    /// Prepares the character for display in the UI. It activates the character if needed and
    /// records that, moves it to the NGUI layer, sends UiOpened then PlayerTakenByUi, and records
    /// its position once; SetUiState(false) undoes the layer, position and activation.
    /// </summary>
    public GameObject GetCharacterForUi()
    {
        if (!character.gameObject.activeInHierarchy)
        {
            wasDetachedBeforeUi = true;
            character.gameObject.SetActive(true);
        }

        // Controllers are told to prepare for the UI only when the FSM is already in Hidden or
        // UiOpened.
        if(PlayerFsm.ActiveStateName == "Hidden" || PlayerFsm.ActiveStateName == "UiOpened")
        {
            var playerController = character.GetComponent<PlayerController>();
            var playerControllerRVO = character.GetComponent<PlayerControllerRVO>();
            if (playerController != null)
            {
                playerController.PrepareUiCharacter(true);
            }
            if (playerControllerRVO != null)
            {
                playerControllerRVO.PrepareUiCharacter(true);
            }
        }

        if (character.layer != LayerMask.NameToLayer("NGUI"))
        {
            character.SetLayerRecursive(LayerMask.NameToLayer("NGUI"));
        }

        PlayerFsm.SendEvent("UiOpened");
        
        PlayerFsm.SendEvent("PlayerTakenByUi");

        if (takenPosition == Vector3.zero)
        {
            takenPosition = character.transform.position;
        }

        return character;
    }

    public bool IsCharacterOnUi()
    {
        return PlayerFsm.ActiveStateName == "OnUi";
    }

    public bool IsInUiState()
    {
        // True in either UI state, whereas IsCharacterOnUi accepts only OnUi.
        return PlayerFsm.ActiveStateName == "OnUi" 
            || PlayerFsm.ActiveStateName == "UiOpened";
    }

    /// <summary>
    /// Opening interrupts the character, stops movement and animations, and sends FINISHED before
    /// UiOpened. Closing sends UiClosed and, if GetCharacterForUi moved the character off the
    /// Default layer, restores takenPosition, clears it, and reverts the layer and controllers.
    /// </summary>
    public void SetUiState(bool isActive)
    {
        PlayerController playerController = character.GetComponent<PlayerController>();
        PlayerControllerRVO playerControllerRVO = character.GetComponent<PlayerControllerRVO>();
        DynamicAnimationController animationController = character.GetComponent<DynamicAnimationController>();

        if (isActive)
        {
            if (playerController != null)
            {
                playerController.InteruptCharacter();
                if (PlayerFsm.ActiveStateName == "MoveToPosition")
                {
                    playerController.StopMoveToPosition(false);
                    playerController.FinishPositionUpdater();
                }
            }

            if (playerControllerRVO != null)
            {
                playerControllerRVO.StopMoveToPosition();
            }

            if (animationController != null)
            {
                animationController.StopAllAnimations(true);
            }

            PlayerFsm.SendEvent("FINISHED");
            PlayerFsm.SendEvent("UiOpened");
        }
        else
        {
            PlayerFsm.SendEvent("UiClosed");
            //revert position and layer of character
            if (character.layer != LayerMask.NameToLayer("Default"))
            {
                character.transform.position = takenPosition;
                // Clearing takenPosition to zero lets the next GetCharacterForUi record a fresh
                // position.
                takenPosition = Vector3.zero;

                character.SetLayerRecursive(LayerMask.NameToLayer("Default"));

                if (playerController != null)
                {
                    playerController.PrepareUiCharacter(false);
                }
                if (playerControllerRVO != null)
                {
                    playerControllerRVO.PrepareUiCharacter(false);
                }
            }

            // Returns the character to inactive only if GetCharacterForUi had activated it.
            if (wasDetachedBeforeUi)
            {
                wasDetachedBeforeUi = false;
                character.gameObject.SetActive(false);
            }
        }
    }

    #endregion

    #endregion
}
