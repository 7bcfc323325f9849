/*
 * Starts the game's manager singletons in a fixed order when the app launches. Awake sets up
 * logging and the dependency checks for the quest and achievement managers, then runs the
 * StartManagers coroutine. That coroutine waits for the core, data, version-check, asset-bundle
 * and reward managers to activate in turn, enables the rest over several frames, and leaves some
 * setup to callbacks that run once their prerequisite manager activates. At the end it sets
 * isReady. Start waits for that flag before it applies the first-time scene override and creates
 * the persistent FPS and friend-listener objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.calnero.achievements;
using com.calnero.core.assetloader;
using com.calnero.core.objective;
using com.calnero.localization;
using com.calnero.managers;
using com.calnero.quests;
using com.calnero.sounds;
using com.calnero.utils;
using FluxCore;
using FluxCore.DataGenerator;
using FluxCore.Social;
using Object = UnityEngine.Object;
using com.calnero.tracer;

public class InitializeManagers : MonoBehaviour, IManager
{
    /// <summary>
    /// Set only at the end of StartManagers and read by Start and IsReady. It turns true once every
    /// enabling step has been issued, which can be before the WaitForActivation callbacks (payment,
    /// visit, notifications, rate-app) have run.
    /// </summary>
    private bool isReady;

    /// <summary>
    /// Copied into GameManager.startSceneName by StartManagers. Start may replace it afterwards for
    /// first-time players.
    /// </summary>
    public string startSceneName = "3DRoom";

    /// <summary>
    /// Passed to AssetBundleManager.ClearCache before that manager is awaited.
    /// </summary>
    public bool ClearCache;

    [Space(10)]
    public bool ShowFps;

    [Space(10)]
    public ServerSourceAddress assetSourceAddress;
    /// <summary>
    /// Likewise replaced by the PlayerPrefs value "CustomServerAddress" when one is saved.
    /// </summary>
    public string assetCustomSourceAddress;
    public XmlSourceType xmlSource;

    private void Awake()
    {
        Application.targetFrameRate = 30;
        // Both timers are ended in StartManagers, so they measure from Awake until the Flux
        // manager and the data manager activate.
        TimerHelper.StartTimer("FluxInitialize");
        TimerHelper.StartTimer("DataManagerInitialize");
        tag = "Manager";
        LogManager.SetFluxLogReasonCodes(LogCommonCodes.FluxReasonCodes);
        LogManager.setExtraHandler(new LogExtraHandler());
        LogManagerExtensions.SetGosLogReasonCodes(LogCommonCodes.GosReasonCodes);
        // The dependency predicates are installed before the coroutine enables QuestManager and
        // AchievementManager, so they exist before either manager runs.
        SetManagerDependencies();
        StartCoroutine(StartManagers());
    }

    private IEnumerator Start()
    {
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        JsonSupport.format = Newtonsoft.Json.Formatting.None;

        // Start runs as a coroutine. The override below must come after StartManagers writes
        // startSceneName, or that write would undo it.
        yield return new WaitUntil(() => isReady);

        // GetInt returns 0 when the key is missing, so a fresh install is also sent to the
        // first-time style shop scene.
        if (PlayerPrefs.GetInt("FirstCustomization") == 0)
        {
            GameManager.Instance.startSceneName = "StyleShop_FirstTime";
        }

        if (ShowFps)
        {
            // Kept across scene loads by DontDestroyOnLoad.
            GameObject fpsDisplayer = new GameObject("_FpsDisplayer", typeof(FPSDisplay));
            DontDestroyOnLoad(fpsDisplayer);
        }

        GameObject FriendListenerObject = new GameObject("FriendListener");
        FriendListenerObject.AddComponent<FriendListener>();
        FriendListenerObject.AddComponent<DontDestroy>();
    }

    public IEnumerator StartManagers()
    {
        // Subscribed first so that a multiple-session event raised at any later point of startup
        // reaches MultipleSessionError.
        FluxSessionManager.onMultipleSession += MultipleSessionError;
        ConnectionManager.Instance.enabled = true;

        yield return FluxManager.WaitForActivation();

        TimerHelper.EndTimer("FluxInitialize");

        // Started without waiting, so logger setup runs alongside the wait on the data manager.
        StartCoroutine(InitializeLoggers());

        yield return DataManager.WaitForActivation();

        TimerHelper.EndTimer("DataManagerInitialize");

        // Control for current version

        VersionUpdater versionUpdateChecker = gameObject.AddComponent<VersionUpdater>();

        // Create can return null, and the null-conditional operator then skips the whole builder
        // chain.
        versionUpdateChecker.ForceUpdateCallback = () => DefaultWarningPopUpControl.Create("Prefabs/PopUps/Core/DefaultWarningPopUp")
                ?.SetTitle("Update Available")
                .SetInformation("A new version of Pockieland is available. Please download to continue playing.")
                .SetButtonLabel("Download")
                .AddOnButtonClickAction(VersionUpdater.RedirectToStore);

        // Receives the running app version and the patch list in ascending order. Applying the
        // patches is left to VersionUpdater.
        versionUpdateChecker.StartVersionControl
        (
            Util.GetApplicationVersion(),
            new List<VersionPatchBase>()
            {
                new VersionPatch_0_8_0(),
                new VersionPatch_0_9_0(),
                new VersionPatch_0_9_1()
            }
        );

        // Startup goes no further until the version checker reports that its check is complete.
        yield return new WaitUntil(() => versionUpdateChecker.IsVersionCheckComplete);     

        #region AssetBundleManager
        AssetBundleManager assetBundleManager = AssetBundleManager.Instance;

        // The inspector value's name is the fallback, so with no saved key the parse round-trips.
        // A saved string that names no ServerSourceAddress member makes Enum.Parse throw.
        string sourceAddress = PlayerPrefs.GetString("ServerAddressType", assetSourceAddress.ToString());
        assetSourceAddress = (ServerSourceAddress)System.Enum.Parse(typeof(ServerSourceAddress), sourceAddress);
        assetCustomSourceAddress = PlayerPrefs.GetString("CustomServerAddress", assetCustomSourceAddress);
        // The source types are set before WaitForActivation, so the manager activates with them.
        assetBundleManager.SetSourceTypes(assetSourceAddress, xmlSource, assetCustomSourceAddress);
        assetBundleManager.ClearCache = ClearCache;
        yield return AssetBundleManager.WaitForActivation();
        #endregion //AssetBundleManager

        AssetLoaderService.AssetLoader = new AssetLoader();

        //Reward Manager
        RewardManager.Instance.enabled = true;

        yield return RewardManager.WaitForActivation();
        
        LevelManager.Instance.enabled = true;

        // Task types must be registered before TaskTypeService is enabled.
        PrepareTasktypes();
        TaskTypeService.Instance.enabled = true;

        TraceService.Instance.enabled = true;

        IdleRequestManager.Instance.enabled = true;

        // One RequirementController instance is shared by QuestManager and AchievementManager.
        RequirementController controller = new RequirementController();
        QuestManager.Instance.requirementController = controller;
        
        QuestManager.Instance.gameObject.AddComponent<QuestCompleteListener>();

        // Each end-of-frame wait spreads the enabling of managers over separate frames.
        yield return new WaitForEndOfFrame();

        AchievementManager.Instance.requirementController = controller;

        yield return new WaitForEndOfFrame();

        TimeManager.Instance.enabled         = true;
        LocalizationManager.Instance.enabled = true;
        TouchManager.Instance.enabled        = true;
        PopUpManager.Instance.enabled        = true;
        UIManager.Instance.enabled           = true;

        GameManager gameManager = GameManager.Instance;
        // Start may later overwrite this value with the first-time scene.
        gameManager.startSceneName = startSceneName;

        yield return new WaitForEndOfFrame();

        InventoryManager.Instance.enabled = true;
        NeedManager.Instance.enabled = true;
        SkillManager.Instance.enabled = true;
        StorageManager.Instance.enabled = true;
        WardrobeManager.Instance.enabled = true;
        CollectibleItemManager.Instance.enabled = true;
        HouseManager.Instance.enabled = true;
        FarmManager.Instance.enabled = true;
        CharacterManager.Instance.enabled = true;
        CustomEvlevoManager.Instance.enabled = true;
        MiniGameManager.Instance.enabled = true;
        ScoreManager.Instance.enabled = true;
        SoundManager.Instance.enabled = true;
        AtlasManager.Instance.enabled = true;

        // FriendManager itself is not enabled here; only its save flag is set. VisitManager waits
        // on its activation further down.
        FriendManager.Instance.enableSaveToPlayerData = true;

        MessageManager.Instance.enabled = true;
        TutorialManager.Instance.enabled = true;
        SocialInteractionManager.Instance.enabled = true;

        CommunityManager.Instance.enabled = true;

        //Payment Manager
        StartCoroutine(InventoryManager.WaitForActivation(() =>
        {
            FluxPaymentManager paymentManager = FluxCore.SingletonComponent<FluxPaymentManager>.Instance;
            paymentManager.paymentHandler = new PaymentHandler();
        }));

        //Social Api
        SocialApiManager socialApiManager = SocialApiManager.Instance;
        socialApiManager.AddDelegate(new VendorController(new VendorHandler()));
        socialApiManager.facebook.AddReadPermission(new List<string>
        {
            "public_profile",
            "email",
            "user_friends"
        });

        StartCoroutine(FriendManager.WaitForActivation(() =>
        {
            VisitManager.Instance.enabled = true;
        }));

        // The notification translator uses GetLocalizedString, so this setup is deferred until
        // LocalizationManager is active.
        StartCoroutine(LocalizationManager.WaitForActivation(() =>
        {
            NotificationManager notificationManager = NotificationManager.Instance;

            notificationManager.AddNotificationInformationType("NotificationInformationGeneral", typeof(NotificationInformationGeneral));
            notificationManager.AddNotificationInformationType("NotificationInformationWheelOfFortune", typeof(NotificationInformationWheelOfFortune));
            notificationManager.SetNotificationHandler(new NotificationHandler());
            notificationManager.NotificationTranslator = LocalizationManager.Instance.GetLocalizedString;
            NotificationManager.Instance.AddNotificationHolder("Generic", "NotificationData");
        }));

        // Both game settings default to false. The mystery chest manager is enabled only when
        // "EnableMysteryChest" is true.
        StartCoroutine(GameManager.WaitForActivation(() =>
        {
            RateAppHandler rateAppHandler = FluxCore.SingletonComponent<RateAppManager>.Instance.gameObject.AddComponent<RateAppHandler>();
            FluxCore.SingletonComponent<RateAppManager>.Instance.Init(rateAppHandler);
            FluxCore.SingletonComponent<RateAppManager>.Instance.SetActive(ManagerBase<GameManager>.Instance.GetGameSettingBool("EnableRateUs", false));
            bool isMysteryChestOpen = ManagerBase<GameManager>.Instance.GetGameSettingBool("EnableMysteryChest", false);
            if (isMysteryChestOpen)
                FluxCore.SingletonComponent<MysteryChestManager>.Instance.enabled = true;
        }));

        // This line is reached without waiting for the callback coroutines started above.
        isReady = true;
    }

    /// <summary>
    /// Registers the analytics logger with the log manager. The single yield lets it run as a
    /// coroutine that finishes after one frame.
    /// </summary>
    IEnumerator InitializeLoggers()
    {
        LogManager logManager = SingletonComponent<LogManager>.Instance;

        LogConverter lc = new LogConverter();
        GoogleAnalyticsWrapper googleAnalytics = new GoogleAnalyticsWrapper();
        googleAnalytics.SetTrackingCode("YOUR_GA_TRACKING_ID");
        googleAnalytics.SetPaymentLogging(false);
        googleAnalytics.logConverter = lc;
        logManager.addLogger(googleAnalytics);

        yield return null;
    }

    /// <summary>
    /// Returns the message unchanged.
    /// </summary>
    public string Translate(string message)
    {
        return message;
    }

    /// <summary>
    /// Registers each TaskTypes value under its name, paired with the type that Type.GetType finds
    /// for that same string in the executing assembly or the core library.
    /// </summary>
    static void PrepareTasktypes()
    {
        foreach (TaskTypes type in System.Enum.GetValues(typeof(TaskTypes)))
        {
            TaskFactory.RegisterTaskType(type.ToString(), System.Type.GetType(type.ToString()));
        }
    }

    /// <summary>
    /// Turns off data loading and sending first, then shows a popup whose button quits the app. If
    /// a ConfirmationPopUp is already open it returns at once, so the log calls below are skipped
    /// as well. Without an active PopUpManager it falls back to a prefab popup with fixed English
    /// text.
    /// </summary>
    public static void MultipleSessionError()
    {
        DataManager.Instance.enableLoadData = false;
        DataManager.Instance.enableSendData = false;

        if(ManagerBase<PopUpManager>.IsManagerActive())
        {
            if (ManagerBase<PopUpManager>.Instance.IsOpen("ConfirmationPopUp"))
                return;

            ConfirmationPopUp.CreatePopUp(new PopUpMeta()
            {
                Data = new ConfirmationPopUp.PopUpData()
                {
                    Title = "ui.popup.multiplesession.title",
                    Message = "ui.popup.multiplesession.info",
                    AcceptText = "ui.popup.multiplesession.button",
                    AcceptDelegate = new EventDelegate(Application.Quit)
                }
            });
        }
        else
        {
            DefaultWarningPopUpControl.Create("Prefabs/PopUps/Core/DefaultWarningPopUp")
                ?.SetTitle("Connection Lost!")
                .SetInformation("The game is running on another device.")
                .SetButtonLabel("Okay")
                .AddOnButtonClickAction(Application.Quit);
        }

        LogManager.Instance.logAction(90060, 0, null, null, 0, "", LogPriority.NORMAL);
        LogManager.Instance.log("Multiple Session Error", LogPriority.Status, "InitializeManager", "MultipleSessionError");
    }

    /// <summary>
    /// Both predicates require the same five managers to be active and ready.
    /// </summary>
    static void SetManagerDependencies()
    {
        QuestManager.IsDependenciesReady = () =>
        {
            return StorageManager.IsManagerActiveAndReady()
                   && WardrobeManager.IsManagerActiveAndReady()
                   && CharacterManager.IsManagerActiveAndReady()
                   && SkillManager.IsManagerActiveAndReady()
                   && CollectibleItemManager.IsManagerActiveAndReady();
        };

        AchievementManager.IsDependenciesReady = () =>
        {
            return StorageManager.IsManagerActiveAndReady()
                   && WardrobeManager.IsManagerActiveAndReady()
                   && CharacterManager.IsManagerActiveAndReady()
                   && SkillManager.IsManagerActiveAndReady()
                   && CollectibleItemManager.IsManagerActiveAndReady();
        };
    }

    public bool IsReady()
    {
        return isReady;
    }

    public void Save()
    {

    }
}
