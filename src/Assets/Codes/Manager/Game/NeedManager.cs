/*
 * Tracks the player's needs as ActiveNeed objects, lowering each one on a TimeManager timer and
 * raising or lowering them on request, then passing every change on to subscribers.
 * InitializeManager must run first. It loads the need definitions from the "Needs" asset bundle
 * and builds one ActiveNeed per definition if none exist. It then overlays saved values from the
 * flux data, registers the timers and seeds the critical list. Every change goes through
 * NotifyDelegates, which raises the refresh event, reschedules the "need low" notification and
 * saves. On a state change it also updates criticalNeeds and batches one critical-needs event to
 * the end of the frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using FluxCore.DataGenerator;

using System;
using com.calnero.tracer;
using FluxCore;

public sealed class NeedManager : ManagerBase<NeedManager>, ITimeRegister, ILevelSubscriber
{
    /// <summary>
    /// isTick is true when the reason id equals PERIODIC_DECREASE_CODE, which covers both timer
    /// decreases and level refreshes.
    /// </summary>
    private delegate void RefreshNeedEvent(ActiveNeed need, float delta, bool isTick);
    private delegate void CriticalNeedEvent(List<ActiveNeed> criticalNeeds); 
    private delegate void NeedStateChangeEvent(ActiveNeed need);

    /// <summary>
    /// Its length sizes criticalNeeds. GetDiffType and the flux field lookups match on these same
    /// name strings.
    /// </summary>
    public static readonly string[] NeedList = new[] { "Hunger", "Fun", "Rest", "Hygiene", "Social" };
    private readonly ActiveNeedCollection activeNeeds = new ActiveNeedCollection();
    /// <summary>
    /// Holds every need whose state is at or below CriticalNeedLevel. GetCriticalNeeds hands out
    /// this same instance, so callers see its live contents.
    /// </summary>
    private readonly List<ActiveNeed> criticalNeeds = new List<ActiveNeed>(NeedList.Length);

    private event RefreshNeedEvent NeedRefreshed;
    private event NeedStateChangeEvent NeedStateChanged;
    private event CriticalNeedEvent CriticalNeedsChanged;
    /// <summary>
    /// Non-null while an end-of-frame critical notification is pending, so that a second one is not
    /// started on top of it.
    /// </summary>
    private Coroutine criticalNeedNotifier;
    private NeedCollection needs;
    /// <summary>
    /// Created on first use and reused for every "need low" notification.
    /// </summary>
    private NotificationInformationGeneral ng;

    /// <summary>
    /// State 1 is the lowest value CalculateNeedState can return.
    /// </summary>
    private const int CriticalNeedLevel = 1;
    /// <summary>
    /// Reason id for timer-driven decreases and level refreshes; it is also passed to logDiff as
    /// the reason.
    /// </summary>
    private const int PERIODIC_DECREASE_CODE = -1;

    /// <summary>
    /// WARNING! If you want to change Need Max Value, for example from 100 to 200,
    /// current value of the needs must be adjusted. It will simply break SAVED need values.
    /// First is Critical Need, second is Normal Need, third is Happy Need.
    /// </summary>
    public static int CalculateNeedState(int value) {
        // Scans the limits from the last entry down, and the first limit the value exceeds gives
        // state index+2; otherwise the state stays 1. With ascending limits 30 and 70: 80 exceeds
        // 70 at index 1 and gives 3, 50 gives 2, and 30 gives 1, because equal values do not
        // exceed.
        var needState = 1;

        var statesList = ManagerBase<NeedManager>.Instance.GetNeedCollection().GetCurrentNeedCapacity().SortedStateLimitWithIndexList;
        for (var index = statesList.Count -1; index >= 0; index--) {
            if (value > statesList[index].stateLimit) {
                needState = index+2;
                break;
            }
        }

        return needState;
    }

    /// <summary>
    /// Maps a need name to the diff type passed to logDiff. A null need or an unlisted name gives
    /// 0.
    /// </summary>
    public static int GetDiffType(ActiveNeed aNeed) {
        if (aNeed == null)
            return 0;

        switch (aNeed.Need.Name) {
            case "Hunger":
                return 13;

            case "Fun":
                return 12;

            case "Rest":
                return 15;

            case "Hygiene":
                return 14;

            case "Social":
                return 16;
        }
        return 0;
    }

    /// <summary>
    /// A subscriber can implement any mix of the three interfaces and is attached to each matching
    /// event. Adding the same subscriber twice attaches it twice.
    /// </summary>
    public void AddDelegate(ISubscriber subscriber) {
        var needSubscriber = subscriber as INeedSubscriber;

        if (needSubscriber != null)
            NeedRefreshed += needSubscriber.NeedRefreshed;

        var needStateSubscriber = subscriber as INeedStateSubscriber;
        if (needStateSubscriber != null)
            NeedStateChanged += needStateSubscriber.OnNeedStateChanged;
        
        var criticalStateSubscriber = subscriber as INeedCriticalSubscriber;

        if (criticalStateSubscriber != null)
            CriticalNeedsChanged += criticalStateSubscriber.OnCriticalNeedChanged;
    }

    /// <summary>
    /// Also detaches from LevelManager, mirroring Subscribe, but only while LevelManager is still
    /// active.
    /// </summary>
    public override void CancelSubscription()
    {
        base.CancelSubscription();

        if (LevelManager.IsManagerActive()) {
            LevelManager.Instance.RemoveDelegate(this);
        }
    }

    /// <summary>
    /// Decreases the given need by amount .
    /// </summary>
    /// <param name="needId">Need identifier.</param>
    /// <param name="amount">Amount.</param>
    public void DecreaseNeed(int needId, int amount, int reasonId, int reasonItemId = 0) {
        // An unknown id makes GetNeedDetails return null, so reading .Need throws a
        // NullReferenceException here.
        DecreaseNeed(GetNeedDetails(needId).Need.Name, amount, reasonId, reasonItemId);
    }

    /// <summary>
    /// Decreases the given need by amount .
    /// </summary>
    /// <param name="needName">Need name.</param>
    /// <param name="amount">Amount.</param>
    public void DecreaseNeed(string needName, int amount, int reasonId, int reasonItemId = 0) {
        DecreaseNeed(GetNeedDetails(needName), amount, reasonId, reasonItemId);
    }

    /// <summary >
    /// Gets average value of all needs.
    /// </summary>
    public int GetAverageNeedValue() {
        // Integer division truncates, so values 50 and 51 average to 50. With no active needs the
        // division throws DivideByZeroException.
        var average = 0;
        foreach (var need in activeNeeds.NeedList)
            average += need.CurrentValue;
        return average / activeNeeds.NeedList.Count;
    }

    public List<ActiveNeed> GetCriticalNeeds() {
        // Returns the internal list itself, not a copy.
        return criticalNeeds;
    }

    /// <summary>
    /// Gets needs collection data
    /// </summary>
    public NeedCollection GetNeedCollection() {
        return needs;
    }

    /// <summary>
    /// Get need details using need name
    /// </summary>
    /// <returns>The need details.</returns>
    /// <param name="needName">Need name.</param>
    public ActiveNeed GetNeedDetails(string needName) {
        // Find returns null when no need has this name.
        return activeNeeds.NeedList.Find(n => n.Need.Name == needName);
    }

    /// <summary>
    /// Get need details using need identifier
    /// </summary>
    /// <returns>The need details.</returns>
    /// <param name="needId">Need identifier.</param>
    public ActiveNeed GetNeedDetails(int needId) {
        return activeNeeds.NeedList.Find(n => n.Id == needId);
    }

    public int GetTotalNeedLevel() {
        // The truncated integer average is classified with the same state limits as a single need.
        var averageNeedValue = ManagerBase<NeedManager>.Instance.GetAverageNeedValue();
        return CalculateNeedState(Mathf.CeilToInt(averageNeedValue));
    }

    public bool HasCriticalNeed() {
        return GetCriticalNeeds().Count > 0;
    }

    /// <summary>
    /// Increases the given need by amount .
    /// </summary>
    /// <param name="needId">Need identifier.</param>
    /// <param name="amount">Amount.</param>
    public void IncreaseNeed(int needId, int amount, int reasonId, int reasonItemId = 0) {
        // An unknown id passes null on, and the private IncreaseNeed then returns without doing
        // anything.
        IncreaseNeed(GetNeedDetails(needId), amount, reasonId, reasonItemId);
    }

    /// <summary>
    /// Increases the given need by amount .
    /// </summary>
    /// <param name="needName">Need name.</param>
    /// <param name="amount">Amount.</param>
    public void IncreaseNeed(string needName, int amount, int reasonId, int reasonItemId = 0) {
        IncreaseNeed(GetNeedDetails(needName), amount, reasonId, reasonItemId);
    }

    public bool IsAllNeedsCriticalLevel() {
        // Requires every need to be exactly in state 1. An empty list gives true.
        return activeNeeds.NeedList.TrueForAll(n => n.NeedState == CriticalNeedLevel);
    }

    public bool IsAllNeedsFull() {
        // A need counts as full when its current value is at or above its capacity.
        return activeNeeds.NeedList.TrueForAll(n => n.Need.Capacity <= n.CurrentValue);
    }

    public bool IsAllNeedsMaxLevel() {
        var statesList = ManagerBase<NeedManager>.Instance.GetNeedCollection().GetCurrentNeedCapacity().SortedStateLimitWithIndexList;
        // statesList.Count + 1 is the highest state CalculateNeedState can return, so two limits
        // give a top state of 3.
        return activeNeeds.NeedList.TrueForAll(n => n.NeedState == statesList.Count + 1);
    }

    public bool IsAnyNeedFull()
    {

        return activeNeeds.NeedList.Any(n => n.Need.Capacity <= n.CurrentValue);
    }

    public bool IsNeedFull(string needName)
    {
        var isFull = false;
        // An unknown name gives false here rather than throwing.
        var need = GetNeedDetails(needName);
        if (need != null)
        {
            if (need.Need.Capacity <= need.CurrentValue)
            {
                isFull = true;
            }
        }
        return isFull;
    }
    
    public bool IsNeedInCriticalLevel(int needId) {
        // If no need has this id, Find returns null and reading NeedState throws.
        return activeNeeds.NeedList.Find(n => n.Id == needId).NeedState <= CriticalNeedLevel;
    }

    public bool IsNeedInCriticalLevel(string needName) {
        return activeNeeds.NeedList.Find(n => n.Need.Name == needName).NeedState <= CriticalNeedLevel;
    }

    /// <summary>
    /// On a level change every need recomputes its state, and each one is sent to subscribers with
    /// delta 0 under the periodic code.
    /// </summary>
    public void LevelRefreshed(string prefName, int oldValue, int newValue) {

        foreach (var need in activeNeeds.NeedList) {
            need.UpdateCurrentState();
            NotifyDelegates(need, 0, PERIODIC_DECREASE_CODE);  // Cannot use need.NeedState changes to updating, it can be no changes at need.NeedState
        }
    }

    /// <summary>
    /// Copies saved values into the needs by reflection: each public field name of the flux object
    /// is looked up as a need name.
    /// </summary>
    public void LoadFluxData() {
        var fluxData = SingletonComponent<FluxCore.DataGenerator.DataManager>.Instance.GetFluxData<FluxNeedsData>("Needs");

        if (fluxData != null) {
            var fluxNeedsData = fluxData.GetType();
            var fieldInfos = fluxNeedsData.GetFields();

            foreach (var fieldInfo in fieldInfos) {
                var needDetails = GetNeedDetails(fieldInfo.Name);
                // The cast requires every public field to hold a boxed int.
                var fluxValue = (int)fieldInfo.GetValue(fluxData);

                // Fields without a matching need, and negative values, are skipped, so those needs
                // keep their existing values.
                if (needDetails != null && fluxValue >= 0) {
                    var currentValue = needDetails.CurrentValue;
                    needDetails.CurrentValue = fluxValue;
                    
                    // If the new value fails CheckXml, the previous value is restored and the
                    // state is not recomputed.
                    if (needDetails.CheckXml()) {
                        needDetails.UpdateCurrentState();
                    }else {
                        needDetails.CurrentValue = currentValue;
                    }
                }

            }

            SingletonComponent<LogManager>.Instance.log("FluxData is loaded", LogPriority.MediumStability, "NeedManager", "LoadFluxData", null);
        }
    }

    /// <summary>
    /// Inspector context-menu helper that prints the average value and the total need level.
    /// </summary>
    [ContextMenu("Print Total Need Level")]
    public void PrintTotalNeedLevel() {
        var averageNeedValue = ManagerBase<NeedManager>.Instance.GetAverageNeedValue();

        Debug.LogError("Average: " + averageNeedValue);
        Debug.LogError(GetTotalNeedLevel());
    }

    /// <summary>
    /// Mirrors AddDelegate, detaching the subscriber from each event whose interface it implements.
    /// </summary>
    public void RemoveDelegate(ISubscriber subscriber) {
        var needSubscriber = subscriber as INeedSubscriber;

        if (needSubscriber != null)
            NeedRefreshed -= needSubscriber.NeedRefreshed;

        var needStateSubscriber = subscriber as INeedStateSubscriber;
        if (needStateSubscriber != null)
            NeedStateChanged -= needStateSubscriber.OnNeedStateChanged;

        var criticalStateSubscriber = subscriber as INeedCriticalSubscriber;

        if (criticalStateSubscriber != null)
            CriticalNeedsChanged -= criticalStateSubscriber.OnCriticalNeedChanged;
    }

    /// <summary>
    /// Writes each need's current value into the flux field of the same name, skips needs that have
    /// no field, then syncs the whole object. It does nothing unless sendToServerImmediately is
    /// set.
    /// </summary>
    public void SaveFluxData() {
        if (sendToServerImmediately) {
            var fluxData = SingletonComponent<FluxCore.DataGenerator.DataManager>.Instance.GetFluxData<FluxNeedsData>("Needs");

            if (fluxData != null) {
                var fluxNeedsData = fluxData.GetType();

                foreach (var need in activeNeeds.NeedList) {
                    var fieldInfo = fluxNeedsData.GetField(need.Need.Name);
                    if (fieldInfo != null) {
                        fieldInfo.SetValue(fluxData, need.CurrentValue);
                    }
                }

                SingletonComponent<FluxCore.DataGenerator.DataManager>.Instance.SyncFluxData("Needs", fluxData);

                SingletonComponent<LogManager>.Instance.log("FluxData Save", LogPriority.MediumStability, "NeedManager", "SaveFluxData", null);
            }
        }
    }

    public override void Subscribe() {
        base.Subscribe();

        // Registers with LevelManager so that LevelRefreshed is called on level changes.
        LevelManager.Instance.AddDelegate(this);
    }

    /// <summary>
    /// Waiting until the end of the frame lets several state changes in one frame produce one event
    /// carrying the final list.
    /// </summary>
    private IEnumerator CriticalNeedNotifier() {
        yield return new WaitForEndOfFrame();
            
        if (CriticalNeedsChanged != null)
            CriticalNeedsChanged(criticalNeeds);

        // Clearing the handle lets the next change schedule a new notification.
        criticalNeedNotifier = null;
    }
    /// <summary>
    /// A null need is ignored.
    /// </summary>
    private void DecreaseNeed(ActiveNeed need, int amount, int reasonId, int reasonItemId = 0) {
        if (need == null)
            return;
      
        int oldValue = need.CurrentValue;
        need.DecreaseNeedValue(amount);

        // The logged delta is measured from CurrentValue before and after the change, whereas
        // subscribers receive -amount as requested.
        SingletonComponent<LogManager>.Instance.logDiff(reasonId, GetDiffType(need), need.CurrentValue - oldValue, need.CurrentValue, LevelManager.GetCurrentLevel(), reasonItemId);

        NotifyDelegates(need, -amount, reasonId);
           
    }

    /// <summary>
    /// Unlike DecreaseNeed, this also records a trace and feeds the active increase-need task.
    /// </summary>
    private void IncreaseNeed(ActiveNeed need, int amount, int reasonId, int reasonItemId = 0) {
        if (need == null)
            return;
        int oldValue = need.CurrentValue;
        need.IncreaseNeedValue(amount);

        SingletonComponent<LogManager>.Instance.logDiff(reasonId, GetDiffType(need), need.CurrentValue - oldValue, need.CurrentValue, LevelManager.GetCurrentLevel(), reasonItemId);

        NotifyDelegates(need, amount, reasonId);

        SingletonComponent<TraceService>.Instance.Trace(TraceableActionTypes.SetNeed,
            "NeedName", need.Need.Name, 
            "Amount", amount.ToString()
        );

        SingletonComponent<com.calnero.tracer.TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.IncreaseSpecificNeed,
            "NeedName", need.Need.Name
        );
           
    }

    private void NotifyDelegates(ActiveNeed need, float delta, int reasonId) {

        if (NeedRefreshed != null)
            NeedRefreshed(need, delta, reasonId == PERIODIC_DECREASE_CODE);

        // Every notification starts a fresh UpdateNotification coroutine and saves, even when the
        // state did not change.
        StartCoroutine(UpdateNotification());
        Save();

        // The critical list is touched only on a state transition.
        if (need.PreviousNeedState != need.NeedState) {
            if (NeedStateChanged != null)
                NeedStateChanged(need);

            bool criticalChanged = false;
            if (need.NeedState <= CriticalNeedLevel) {
                // The Contains check keeps a need from being listed twice.
                if (!criticalNeeds.Contains(need)) {
                    criticalNeeds.Add(need);
                    criticalChanged = true;
                }
            }else if (need.PreviousNeedState <= CriticalNeedLevel) {
                // criticalChanged is true only if the need was actually in the list.
                criticalChanged = criticalNeeds.Remove(need);
            }

            // If a notification is already pending, it will read the updated list at the end of
            // the frame.
            if (criticalChanged && criticalNeedNotifier == null)
                criticalNeedNotifier = StartCoroutine(CriticalNeedNotifier());
        }
    }
    
    private void Start() {
        Init();
    }

    /// <summary>
    /// Rebuilds the list from scratch after initialization. It schedules a notification even when
    /// the list is empty, so subscribers get the starting state.
    /// </summary>
    private void UpdateCriticalNeeds() {
        criticalNeeds.Clear();
        for (int i = 0; i < activeNeeds.NeedList.Count; i++) {
            if (activeNeeds.NeedList[i].NeedState <= CriticalNeedLevel) {
                criticalNeeds.Add(activeNeeds.NeedList[i]);
            }
        }

        if (criticalNeedNotifier == null)
            criticalNeedNotifier = StartCoroutine(CriticalNeedNotifier());
    }

    /// <summary>
    /// Waits for NotificationManager, then schedules one notification at the largest
    /// seconds-to-empty among all needs. For needs at 600 and 1800 seconds it uses 1800, and when
    /// every need reports 0 nothing is scheduled.
    /// </summary>
    private IEnumerator UpdateNotification() {
        yield return NotificationManager.WaitForActivation(null);

        int needLowTimeout = 0;
        foreach (var need in activeNeeds.NeedList) {
            int timeout = need.GetSecondsToEmptyState();
            if (needLowTimeout < timeout) {
                needLowTimeout = timeout;
            }
        }

        if(ng == null)
            ng = new NotificationInformationGeneral("Ingame_NeedLow");

        if(needLowTimeout > 0) { 
            SingletonComponent<NotificationManager>.Instance.AddNotification(ng, needLowTimeout, NotificationPlatform.AndroidAndIos, Constants.NOTIFICATION_SUBSCRIBE_KEY_NEED_LOW);
        }
    }

    /// <summary>
    /// Creates or rebinds one timer per need, keyed by the need's name and fired at its change
    /// frequency. The key comes back in onTimeFinish.
    /// </summary>
    protected override void CheckExistingObjects() {
        foreach (var need in activeNeeds.NeedList) {
            SingletonComponent<TimeManager>.Instance.updateAndReboundTimeEntry(gameObject, need.Need.Name, need.Need.ChangeFrequencyInSeconds);
        }
    }

    /// <summary>
    /// Timer keys are need names, so they resolve directly to ActiveNeed objects.
    /// </summary>
    protected override object ConvertKeyToObject(string key) {
        return GetNeedDetails(key);
    }
    /// <summary>
    /// Each elapsed interval lowers the need by one point, so callTimes 3 lowers it by 3.
    /// </summary>
    public void onTimeFinish(string clientObjectKey, int callTimes = 1) {
        var need = (ActiveNeed)ConvertKeyToObject(clientObjectKey);

        DecreaseNeed(need.Need.Name, callTimes, PERIODIC_DECREASE_CODE);
    }    

    public override IEnumerator InitializeManager() {

        // needs is assigned in the callback, so it is only usable after this yield.
        yield return SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<NeedCollection>("Needs", loadedNeedCollection => needs = loadedNeedCollection);
        
        yield return FluxCore.DataGenerator.DataManager.WaitForActivation(null);

        // ActiveNeeds are built only when the list is empty, so a repeated initialization keeps
        // the existing objects.
        if (activeNeeds.NeedList.Count == 0) {
            foreach (Need need in needs.NeedList)
                activeNeeds.NeedList.Add(new ActiveNeed(need));
        }

        // Saved values overlay the defaults before the states are prepared and computed below.
        LoadFluxData();

        foreach (ActiveNeed need in activeNeeds.NeedList) {
            need.PrepareNeedData();
            need.UpdateCurrentState();
        }

        int arraySize = needs.NeedList.Count;
            
        // The timers can only be registered once TimeManager is active.
        yield return TimeManager.WaitForActivation(null);
            
        // START REGISTER TO TIME MANAGER
        StartRegisterToTimeManagerCoroutine();

        // Runs after every state has been computed, so the initial critical list is accurate.
        UpdateCriticalNeeds();

        SingletonComponent<LogManager>.Instance.log(FluxUtils.stringArrayToString(new[] { arraySize.ToString(), " Need Loaded" }), LogPriority.MediumStability, "NeedManager", "InitializeManager", null);
        // Save returns early until this point, so changes made during initialization are not
        // written.
        SetManagerReady();
    }
        
    public override void InitializeRequiredBundles() {
        // The "Needs" bundle must be available before InitializeManager loads the collection from
        // it.
        prioritizedBundles.Add("Needs");
    }
    public override void Save () {
        // Saving is skipped until the manager is ready, and it happens only when the need
        // collection passes CheckXml.
        if (!IsReady ())
            return;

        if (activeNeeds != null) {
            if (activeNeeds.CheckXml()) {
                SaveFluxData();
            }
        }
    }
   
}
