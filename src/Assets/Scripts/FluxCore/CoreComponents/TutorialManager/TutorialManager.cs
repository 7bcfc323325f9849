/*
 * Singleton manager that builds the fixed set of tutorials, restores which were completed, runs
 * one tutorial at a time and saves progress. InitializeManager waits for activation and starts
 * Load. Load reads completed ids from the AppInfo data, builds the collection, waits for assets,
 * flags completed tutorials as done and marks the manager ready. StartTutorial sets the active
 * tutorial, blocks popup queues and starts CheckTutorial. CheckTutorial updates the tutorial each
 * frame until it reports done, then clears it, unblocks popups and saves. Tutorial objects
 * register themselves by type so steps can find them through GetTutorialObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.calnero.managers;
using com.calnero.xml;
using FluxCore;
using FluxCore.DataGenerator;

public class TutorialManager : BaseManager<TutorialManager>
{
    /// <summary>
    /// Holds one object per type. Register uses Add, so a second object of an already registered
    /// type throws ArgumentException.
    /// </summary>
    private readonly Dictionary<TutorialObjectType, TutorialObject> _tutorialObjects = new Dictionary<TutorialObjectType, TutorialObject>();
    /// <summary>
    /// Holds Tutorial instances separate from tutorialCollection, built by a second generate call
    /// in Load.
    /// </summary>
    public static Dictionary<TutorialType, Tutorial> TutorialDefaults;

    public TutorialCollection tutorialCollection;

    private Tutorial activeTutorial = null;
    /// <summary>
    /// Stored as ints in AppInfo and cast to and from TutorialType in Load and SaveFluxData.
    /// </summary>
    private List<TutorialType> completedTutorials = new List<TutorialType>();

    public bool IsTutorialActive()
    {
        return (activeTutorial != null);
    }

    #region Update
    public override void AddDelegate(ISubscriber subscriber)
    {
        //Nothing to do here
    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {
        //Nothing to do here
    }

    /// <summary>
    /// Builds fresh Tutorial and step objects on each call. Each tutorial is a queue of steps in
    /// run order, and the strings go to the popup as its text and button label.
    /// </summary>
    private TutorialCollection generateTutorialCollection()
    {
        //welcome popup
        //slide to icons
        //quest popup (near icon)

        TutorialCollection _tutorialCollection = new TutorialCollection()
        {
            TutorialDic = new Dictionary<TutorialType, Tutorial>()
        };
        // First-time tutorial: an unfocused welcome popup, then a camera slide, then a popup that
        // focuses the quest button.
        Queue<ITutorialStep> firstTimeTutorQueue = new Queue<ITutorialStep>();
        firstTimeTutorQueue.Enqueue(new DarkenAndPopupStep("ui.popup.tutorial.gamestart", "ui.popup.tutorial.button.next", new SpritePath("MainUI", "Notification_frameMayor"), TutorialObjectType.Invalid));
        firstTimeTutorQueue.Enqueue(new SlideCameraStep(TutorialObjectType.SlideObject));
        firstTimeTutorQueue.Enqueue(new DarkenAndPopupStep("ui.popup.tutorial.quest", "ui.popup.tutorial.button.ok", new SpritePath("MainUI", "Notification_frameMayor"), TutorialObjectType.QuestButton));
        _tutorialCollection.TutorialDic.Add(TutorialType.FirstTimeTutorial, new Tutorial(TutorialType.FirstTimeTutorial, firstTimeTutorQueue, new Version(0, 11, 1)));
        //needincrease step
        Queue<ITutorialStep> needTutor = new Queue<ITutorialStep>();
        // The NeedUILockUnlockStep pair locks the needs menu before the popup and unlocks it
        // after.
        needTutor.Enqueue(new NeedUILockUnlockStep(true));
        needTutor.Enqueue(new DarkenAndPopupStep("ui.popup.tutorial.needincreased", "ui.popup.tutorial.button.ok", new SpritePath("MainUI", "Notification_frameMayor"), TutorialObjectType.NeedMenu));
        needTutor.Enqueue(new NeedUILockUnlockStep(false));
        _tutorialCollection.TutorialDic.Add(TutorialType.NeedIncreaseTutorial, new Tutorial(TutorialType.NeedIncreaseTutorial, needTutor, new Version(0, 11, 1)));
        //towncenter step
        Queue<ITutorialStep> townUpgradeTutor = new Queue<ITutorialStep>();
        townUpgradeTutor.Enqueue(new DarkenAndPopupStep("ui.popup.tutorial.towncenter", "ui.popup.tutorial.button.ok", new SpritePath("MainUI", "Notification_frameMayor"), TutorialObjectType.Invalid));
        _tutorialCollection.TutorialDic.Add(TutorialType.TownCenterTutorial, new Tutorial(TutorialType.TownCenterTutorial, townUpgradeTutor, new Version(0, 11, 1)));
        //skill account step
        Queue<ITutorialStep> skillAccumTutor = new Queue<ITutorialStep>();
        skillAccumTutor.Enqueue(new DarkenAndPopupStep("ui.popup.tutorial.skill", "ui.popup.tutorial.button.ok", new SpritePath("MainUI", "Notification_frameMayor"), TutorialObjectType.Invalid));
        _tutorialCollection.TutorialDic.Add(TutorialType.SkillTutorial, new Tutorial(TutorialType.SkillTutorial, skillAccumTutor, new Version(0, 11, 1)));
        //first visit
        Queue<ITutorialStep> firstVisitTutor = new Queue<ITutorialStep>();
        firstVisitTutor.Enqueue(new ArrowShowStep(TutorialObjectType.FriendClick));
        _tutorialCollection.TutorialDic.Add(TutorialType.FirstVisitTutorial, new Tutorial(TutorialType.FirstVisitTutorial, firstVisitTutor, new Version(0, 11, 1)));
        //styleshop friend tutorial
        Queue<ITutorialStep> styleShopTutor = new Queue<ITutorialStep>();
        styleShopTutor.Enqueue(new FingerShowStep(TutorialObjectType.FirstTimeStyleShopTabScroll));
        _tutorialCollection.TutorialDic.Add(TutorialType.StyleShopTutorial, new Tutorial(TutorialType.StyleShopTutorial, styleShopTutor, new Version(0, 11, 1)));
        //friend popup
        Queue<ITutorialStep> friendInteractionTutor = new Queue<ITutorialStep>();
        friendInteractionTutor.Enqueue(new DarkenAndPopupStep("ui.popup.tutorial.visit", "ui.popup.tutorial.button.ok", new SpritePath("MainUI", "Notification_frameMayor"), UIAnchor.Side.Center, TutorialObjectType.FriendInteraction));
        _tutorialCollection.TutorialDic.Add(TutorialType.FriendInteractionTutorial, new Tutorial(TutorialType.FriendInteractionTutorial, friendInteractionTutor, new Version(0, 11, 1)));

        return _tutorialCollection;
    }

    public IEnumerator Load()
    {
        // Stored ints are cast to TutorialType; ids without a built tutorial are skipped in the
        // loop below.
        completedTutorials = DataManager.Instance.GetFluxData<FluxAppInfoData>("AppInfo").CompletedTutorials.ConvertAll((i) => (TutorialType)i);

        tutorialCollection = generateTutorialCollection();
        // The second call gives TutorialDefaults its own Tutorial instances, so marking tutorials
        // done below changes only tutorialCollection.
        TutorialDefaults = generateTutorialCollection().TutorialDic;

        //Wait Until all assets are loaded!
        yield return new WaitWhile(() => IsWaitingAnyAsset());


        foreach (TutorialType tutorial in completedTutorials)
        {
            // The ContainsKey check avoids a KeyNotFoundException for stored ids that have no
            // tutorial in the collection.
            if (tutorialCollection.TutorialDic.ContainsKey(tutorial))
                tutorialCollection.TutorialDic[tutorial].tutorialDone = true;
        }
        SetManagerReady();
    }

    protected override void SaveFluxData(bool isImmediate)
    {

        foreach (var item in tutorialCollection.TutorialDic)
        {
            // A tutorial that has only been shown is saved as completed too, so after a reload
            // Load marks it done even if it never finished.
            if(item.Value.tutorialDone || item.Value.tutorialShown)
            {
                // The Contains check keeps the list free of duplicates across repeated saves.
                if(!completedTutorials.Contains(item.Key))
                    completedTutorials.Add(item.Key);
            }
        }
        FluxAppInfoData appinfo = DataManager.Instance.GetFluxData<FluxAppInfoData>("AppInfo");
        appinfo.CompletedTutorials = completedTutorials.ConvertAll((tt) => (int)tt);
        DataManager.Instance.SyncFluxData("AppInfo", appinfo, isImmediate);
    }

    public void StartTutorial(TutorialType tutorialName)
    {
        if (!IsTutorialEnabled() || (tutorialCollection == null) || (tutorialCollection.TutorialDic == null))
            return;
        Tutorial tutorial = null;
        if (tutorialCollection.TutorialDic.TryGetValue(tutorialName, out tutorial))
        {
            activeTutorial = tutorial;
            // Set at start, so from now on SaveFluxData treats this tutorial as completed.
            tutorial.tutorialShown = true;
        }
        PopUpManager.Instance.BlockPopUpQueues = true;

        StartCoroutine(CheckTutorial(tutorial));
    }

    public void Endtutorial()
    {
        if (activeTutorial != null)
        {
            activeTutorial.Finish();
        }
    }
    public Tutorial GetTutorial(TutorialType tt)
    {
        // The indexer throws KeyNotFoundException for a type with no tutorial.
        return tutorialCollection.TutorialDic[tt];
    }
    public IEnumerator CheckTutorial(Tutorial tutorial)
    {
        if (!IsTutorialEnabled() || (tutorial == null))
            yield break;

        for(; ; )
        {
            // Runs once per frame, checking for done before calling Update. A tutorial that
            // finishes during Update is therefore cleaned up on the following frame.
            yield return new WaitForEndOfFrame();
            if (tutorial.tutorialDone)
            {
                tutorial = null;
                activeTutorial = null;
                PopUpManager.Instance.BlockPopUpQueues = false;
                Save();
                yield break;
            }
            tutorial.Update();
        }
    }

    #endregion

    #region NGUI stuff

    protected override IEnumerator InitializeManager()
    {
        yield return FluxManager.WaitForActivation();
        
        StartCoroutine(Load());
    }

    #endregion

    private bool IsTutorialEnabled()
    {
        // Always true, so the enabled checks in StartTutorial and CheckTutorial never stop a
        // tutorial.
        return true;
    }

    public TutorialObject GetTutorialObject(TutorialObjectType Type)
    {
        TutorialObject result;
        // A missing type logs an error and returns null. DarkenAndPopupStep, FingerShowStep,
        // SlideCameraStep and TutorialMaskStep each check the result for null.
        if (_tutorialObjects.TryGetValue(Type, out result))
        {
            return result;
        }
        SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new string[] { "Requested UIType: ", Type.ToString(), " doesn't exists in uiDict" }), LogPriority.Error, "TutorialManager", "GetTutorialObject", null);
        return null;
    }
    public void RegisterTutorialObject(TutorialObject tutorialObject)
    {
        // Objects of Invalid type are ignored, including the child objects TutorialObject adds for
        // its buttons.
        if (tutorialObject != null && tutorialObject.Type != TutorialObjectType.Invalid)
        {
            _tutorialObjects.Add(tutorialObject.Type, tutorialObject);
        }
    }
    public void UnregisterTutorialObject(TutorialObject tutorialObject)
    {
        if (tutorialObject != null)
        {
            // Removes by type only, whichever object is stored under that type.
            _tutorialObjects.Remove(tutorialObject.Type);
        }
    }
}
