/*
 * Shows a growing seed as a child of a plot and handles collecting it. The seed's entity base
 * comes from the plot's saved state string. One visual is loaded asynchronously for each
 * ModelInfoState, the visuals are sorted by the number that follows "state" in their names, and
 * toCreateVisualQuantity counts down until every visual has arrived. The checkVisualIn coroutine
 * waits for that point, then activates the visual that matches the active time entry's progress
 * and schedules itself for the next stage boundary. A click either opens the time buyout while the
 * seed is growing, or queues a farm command that consumes needs and energy, throws drops and
 * reports the collection, after which OnFarmProducerCollected destroys the seed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.calnero.xml;
using FluxCore.Adaptors;
using System;
using System.Text.RegularExpressions;
using FluxCore;

/// <summary>
/// Farm entity ingame seed. By default it displays the time based model of seed. 
/// System calculates current state can change model if its different from active one.
/// Triggers animation when collecting starts.
/// </summary>
public sealed class FarmEntityIngameSeed : FarmEntityIngameBase, IUserIntractable, ICanTimeBuyout
{
    /// <summary>
    /// This returns the entity named by the plot's player state, not the base of the linked plot
    /// instance, so every model and producer lookup refers to the seed type.
    /// </summary>
    public override FarmEntityBase LinkedFarmEntityBase {
        get {
            return ManagerBase<FarmManager>.Instance.getFarmEntityBase(LinkedPlayerFarmEntityInstance.state);
        }
    }
    /// <summary>
    /// Returns null and logs an error when the seed is not under a plot. Callers must handle the
    /// null.
    /// </summary>
    public FarmEntityIngamePlot AttachedPlotIngame {
        get {
            FarmEntityIngamePlot plot = GetComponentInParent<FarmEntityIngamePlot>();
            if (plot == null) {
                SingletonComponent<LogManager>.Instance.logError("A SeedIngame isn't attached to Plot"
                                      , LogPriority.High);
                return null;
            }
            return plot;
        }
    }
    /// <summary>
    /// Cached in OnInitialize and used for the lucky drops when the seed is collected.
    /// </summary>
    private ActionParameter actionParam;
    private List<GameObject> ingameVisualList = new List<GameObject>();
    /// <summary>
    /// Starts at int.MaxValue so IsInitialized stays false until createVisualsUnderRoot sets the
    /// real count. It reaches zero only after the last visual callback has run.
    /// </summary>
    private int toCreateVisualQuantity = int.MaxValue;
    public override void initialize (FarmEntityInstance farmEntityInstance)
    {
        if (farmEntityInstance == null)
        {
            SingletonComponent<LogManager>.Instance.logError("Can't initialize FarmSeed. Given FarmEntityInstance is null", LogPriority.High);
            return;
        }
        // The instance passed in must be the plot's instance, because the seed id is read from
        // that plot's player state.
        if (farmEntityInstance.FarmEntityBase.EntityType != FarmEntityType.Plot)
        {
            SingletonComponent<LogManager>.Instance.logError("Can't initialize FarmSeed. Provided FarmEntityInstance is not FarmPlot", LogPriority.High);
            return;
        }
        LinkedFarmEntityInstance = farmEntityInstance;
        // A state of "-1" means the plot is empty, so the seed removes its own GameObject.
        if (LinkedPlayerFarmEntityInstance.state == "-1")
        {
            SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString("Plot doesn't have seed on it. Requested FarmEntityIngameSeed is deleting it self for plot: ", farmEntityInstance.name), LogPriority.High);
            Destroy(gameObject);
            return;
        }
        if (LinkedFarmEntityBase.EntityType != FarmEntityType.Seed)
        {
            SingletonComponent<LogManager>.Instance.logError("Plot: [" + LinkedFarmEntityInstance.name + "]'s seed on self: [" + LinkedPlayerFarmEntityInstance.state + "] is not type of Seed.", LogPriority.High);
            Destroy(gameObject);
            return;
        }
        visualCreationSequence();
        setTransform();
        setName();
        OnInitialize();
        // Starts with no delay. The coroutine itself waits frame by frame until all visuals have
        // loaded.
        StartCoroutine(checkVisualIn(0));
    }
    protected override void OnInitialize()
    {
        actionParam = LinkedFarmEntityProducer.CollectProducerActionParameter;
    }
    public bool IsInitialized()
    {
        return toCreateVisualQuantity == 0;
    }
    protected override void createVisualsUnderRoot()
    {
        // Visuals from a previous build are destroyed first so that a rebuild does not leave
        // duplicates behind.
        foreach (var go in ingameVisualList)
        {
            Util.SafetyDestroy(go);
        }
        ingameVisualList.Clear();
	
	
        // The counter is set before any load starts because the callbacks may finish in any order.
        // With zero model states it becomes 0 at once and no clickable area is set.
        toCreateVisualQuantity = LinkedFarmEntityBase.ModelInfoStateList.Count;
        for (int i = 0; i < LinkedFarmEntityBase.ModelInfoStateList.Count; i++)
        {
		// A fresh local is declared on each iteration so every pair of closures keeps its own
		// model state.
		ModelInfoState modelInfoState = LinkedFarmEntityBase.ModelInfoStateList[i];
            SingletonComponent<AssetBundleManager>.Instance.GetAssetBundle(modelInfoState.modelInfo.MeshName, (modelAssetBundle) =>
            {
                var createdVisual = UnityEngine.Object.Instantiate(modelAssetBundle.LoadAsset(modelInfoState.modelInfo.MeshName, typeof(GameObject)) as GameObject);
                var matInfo = modelInfoState.modelInfo.GetMaterialInfo(0);
                SingletonComponent<AssetBundleManager>.Instance.GetAssetBundle(matInfo.AssetName, (materialAssetBundle) =>
                {
                    var material = materialAssetBundle.LoadAsset<Material>(matInfo.AssetName);
                    material.PrepareMaterial(matInfo);
                    createdVisual.GetComponentInChildren<MeshRenderer>().material = material;
				// The shader is replaced on the renderer's material after the prepared material
				// has been assigned.
				createdVisual.GetComponentInChildren<MeshRenderer>().material.shader = MaterialUtil.GetMaterialShader(ShaderType.TransparentZWrite);
                    var visualTransform = createdVisual.transform;
                    visualTransform.parent = VisualRoot.transform;
                    visualTransform.localPosition = Vector3.zero;
                    visualTransform.localEulerAngles = new Vector3(0, 180f, 0f);
			
                    ingameVisualList.Add(createdVisual);
			// Sorting by number keeps each list index equal to its growth stage whatever the load
			// order. For example, names containing "state2" and "state10" compare as 2 and 10, not
			// as text. Every visual name must contain "state" followed by digits, otherwise Split
			// or Parse throws.
			ingameVisualList.Sort(delegate(GameObject go1, GameObject go2) {
				string rs1 = go1.name.Split(new string[]{"state"}, StringSplitOptions.None)[1];
				string rs2 = go2.name.Split(new string[]{"state"}, StringSplitOptions.None)[1];
				int i1 = int.Parse(Regex.Match(rs1, @"\d+").Value);
				int i2 = int.Parse(Regex.Match(rs2, @"\d+").Value);
				return i1.CompareTo(i2);
			});
                    toCreateVisualQuantity--;
                    // Colliders are added only once the last visual has arrived, so they cover
                    // every stage model.
                    if (toCreateVisualQuantity == 0)
                    {
                        setClickableArea();
                    }
                });
            });
        }
    }
    protected override void setClickableArea()
    {
        if (!Util.AddColidersToSlots(VisualRoot, "clickable_slots"))
        {
            Util.PutCollidersOnModels<MeshFilter>(VisualRoot.transform);
        }
    }
    protected override void setName()
    {
        name = "Seed[" + LinkedPlayerFarmEntityInstance.state + "] Of Plot: " + LinkedFarmEntityInstance.name;
    }
    private void activateVisual(int index)
    {
        // An out-of-range index is logged and leaves the current visuals unchanged.
        if (index < 0 || index >= LinkedFarmEntityBase.ModelInfoStateList.Count)
        {
            SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString("Requested to activate out of bound index: ", index.ToString(), " for a seed Visual"), LogPriority.High);
            return;
        }
        foreach (var go in ingameVisualList)
        {
            if (go.activeSelf)
            {
                go.SetActive(false);
            }
        }
	
        ingameVisualList[index].SetActive(true);
    }
    private IEnumerator checkVisualIn(float seconds)
    {
        if (!IsInitialized())
        {
            // Instead of looping, the check restarts itself as a new coroutine on the next frame
            // until loading has finished.
            yield return null;
            StartCoroutine(checkVisualIn(0f));
            yield break;
        }
        yield return new WaitForSeconds(seconds);
        bool timeEntryExists = ManagerBase<FarmManager>.Instance.doesTimeEntryExists(LinkedFarmEntityInstance);
        // With no time entry, calculateModelInfoIndex returns the last index, so the final stage
        // is shown and checks stop.
        if (!timeEntryExists)
        {
            activateVisual(calculateModelInfoIndex());
            yield break;
        }
        int currentModelIndex = calculateModelInfoIndex();
        // Before the final stage, the current visual is shown and the next check is set for the
        // next stage boundary. For example, with 4 visuals and a 300 s duration each stage lasts
        // 100 s, so at index 1 the wait is (begin + 200 s) − now.
        if (currentModelIndex < ingameVisualList.Count - 1)
        {
            activateVisual(currentModelIndex);
            
            ActiveTimeEntry activeTimeEntry = ManagerBase<FarmManager>.Instance.getTimeEntry(LinkedFarmEntityInstance);
            DateTime beginDate = activeTimeEntry.beginDate;
            DateTime endDate = activeTimeEntry.beginDate.AddSeconds(LinkedFarmEntityProducer.Duration);
            DateTime currentDateTime = Timestamp.GetServerDateTime();
            double totalSeconds = (endDate - beginDate).TotalSeconds;
            float nextCheckIn = (float)(beginDate.AddSeconds((totalSeconds / (ingameVisualList.Count - 1)) * (calculateModelInfoIndex() + 1)) - currentDateTime).TotalSeconds;
            
            StartCoroutine(checkVisualIn(nextCheckIn));
        }
        else if(currentModelIndex == ingameVisualList.Count - 1)
        {
            // At the final stage while a time entry still exists, the check repeats with no delay
            // until the entry is gone, and then the branch above shows the last visual and stops.
            StartCoroutine(checkVisualIn(0));
        }
    }

    /// <summary>
    /// Progress is elapsed time divided by duration, clamped to 0..1, multiplied by (count − 1) and
    /// floored. For example, with 4 models and 150 s of 300 s gone, 0.5 × 3 = 1.5 gives 1. The last
    /// index is reached only at full progress or when there is no time entry.
    /// </summary>
    private int calculateModelInfoIndex()
    {
        List<ModelInfoState> farmEntityIngameModelInfoList = LinkedFarmEntityBase.ModelInfoStateList;
        int defaultModelInfoIndex = farmEntityIngameModelInfoList.Count - 1;
        bool timeEntryExists = ManagerBase<FarmManager>.Instance.doesTimeEntryExists(LinkedFarmEntityInstance);
        if (!timeEntryExists)
        {
            return defaultModelInfoIndex;
        }
        ActiveTimeEntry activeTimeEntry = ManagerBase<FarmManager>.Instance.getTimeEntry(LinkedFarmEntityInstance);
        DateTime beginDate = activeTimeEntry.beginDate;
        DateTime endDate = activeTimeEntry.beginDate.AddSeconds(activeTimeEntry.durationSeconds);
        DateTime currentDateTime = Timestamp.GetServerDateTime();
        // A zero duration would divide by zero below, so it returns the last visual instead.
        if ((endDate - beginDate).TotalSeconds == 0.0)
        {
            SingletonComponent<LogManager>.Instance.logError("End and Begin date's are same. Returning last index for visual.", LogPriority.High);
            return defaultModelInfoIndex;
        }
        float progressPerc = (float)((currentDateTime - beginDate).TotalSeconds / (endDate - beginDate).TotalSeconds);
        progressPerc = Mathf.Clamp(progressPerc, 0.0f, 1.0f);
        int desiredModelInfoIndex = Mathf.FloorToInt(progressPerc * ((float)farmEntityIngameModelInfoList.Count - 1));
        return desiredModelInfoIndex;
    }
    public override void setTransform()
    {
        if (LinkedFarmEntityInstance == null)
        {
            SingletonComponent<LogManager>.Instance.logError("Can't setTransform. FarmEntityInstance is null", LogPriority.High);
            return;
        }
        // Only the position is applied. The local named transform hides Component.transform inside
        // this method.
        TransformXml transform = ObjectTransform;
        gameObject.transform.position = transform.position;
    }
    public override void OnFarmProducerCollected (PlayerFarmEntityInstance pfei)
    {
        // Only the collection of this seed's own parent plot destroys it.
        if (pfei.FarmEntityInstance == AttachedPlotIngame.LinkedFarmEntityInstance) {
            Util.SafetyDestroy (gameObject);
        }
    }
    #region IUserIntractable implementation
    public void OnDown ()
    {
        // Pressing the seed only resets the farm state to default. Its action happens in OnClick.
        FarmUserControl.Instance.processStateInput(FarmStateInput.Create (FarmStateIntent.DefaultState, this));
    }
    public void OnUp ()
    {
    }
    public void OnClick ()
    {
        if (LinkedFarmEntityInstance == null)
        {
            SingletonComponent<LogManager>.Instance.logError("A FarmSeed with no LinkedFarmEntityInstance got a OnClick event", LogPriority.High);
            return;
        }
        FarmEntityIngamePlot plot = AttachedPlotIngame;
        if (plot == null)
        {
            SingletonComponent<LogManager>.Instance.logError("Attached plot is null. Can't click on seed", LogPriority.High);
            return;
        }
        bool timeEntryExists = ManagerBase<FarmManager>.Instance.doesTimeEntryExists(LinkedFarmEntityInstance);
        // While the time entry exists the seed is still growing, so a click opens the buyout UI
        // instead of collecting.
        if (timeEntryExists)
        {
            FarmTimeBuyoutControl.Instance.showBuyout(this);
        }
		else if (LinkedFarmEntityProducer.CollectProducerActionParameter.CheckNeedRequirements() && LinkedFarmEntityProducer.CollectProducerActionParameter.CheckEnergyRequirement(false))
        {
            // Need and energy are checked now and again in the first delegate when the command
            // runs, since they can change while the command waits. That delegate shows the energy
            // popup on failure and returns whether both checks passed. The second delegate applies
            // the costs, plays the throw animation, throws drops and rewards, and reports the
            // collection.
            FarmPlayerController.Instance.DoFarmCommand(new FarmCommand(transform.position, FarmCommand.CreateFarmCallback(() => {
				bool needResult = LinkedFarmEntityProducer.CollectProducerActionParameter.CheckNeedRequirements ();
				bool energyResult = LinkedFarmEntityProducer.CollectProducerActionParameter.CheckEnergyRequirement (false);
				if (!energyResult) {
					ConfirmationPopUp.CreateNotEnoughEnergyPopUp ();
				}
				return needResult && energyResult;
			}, () => {
                Util.RotateToTarget(ManagerBase<CharacterManager>.Instance.character, transform.position);
                LinkedFarmEntityProducer.CollectProducerActionParameter.AffectNeeds(false);
                LinkedFarmEntityProducer.CollectProducerActionParameter.AffectEnergy();
                FarmPlayerController.Instance.animController.PlayAnimations("throwing_seed", "idle_default");
                foreach (Drop drop in actionParam.DropItems.GetLuckyDrops(1))
                {
                    UIDropFactory.ThrowDrop(drop, 0, 0, transform.position, new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), 1f, -0.3f).normalized * 180f, Vector2.one * 240f);
                }
				ThrowCosmeticDrops(1);
                ThrowRewards();
                // Reporting the collection is what leads, through OnFarmProducerCollected, to this
                // seed destroying itself.
                ManagerBase<FarmManager>.Instance.producerCollected(LinkedFarmEntityInstance);
            })
            , gameObject));
            // The seed and plot animations start at once on click, before the queued command runs.
            GetComponent<Animation>().Play();
            plot.GetComponent<Animation>().Play();
            
        }
        else
        {
		// Only the energy shortfall gets a popup here. A need shortfall is only logged.
		if (!LinkedFarmEntityProducer.CollectProducerActionParameter.CheckEnergyRequirement(false)) {
			ConfirmationPopUp.CreateNotEnoughEnergyPopUp ();
            } 
            Debug.LogError("Unimplemented: Need requirmenet is not met popup");
        }
    }

    public void OnDrag(Touch touch, bool exceedClickTreshold)
    {
        if (exceedClickTreshold)
        {
            Camera.main.GetComponent<CameraScrollController>().SlideCamera(touch, false);
            FarmUserControl.Instance.processStateInput(FarmStateInput.Create(FarmStateIntent.DefaultState, this));
        }
    }
    public void OnHold ()
    {
    }
    /// <summary>
    /// Stopping every coroutine cancels any pending stage wait, so the visual updates at once to
    /// the stage that matches the time left after the buyout.
    /// </summary>
    public void OnTimeBuyoutAction() {
        StopAllCoroutines();
        StartCoroutine (checkVisualIn (0f));
    }
    #endregion
    public ActiveTimeEntry ActiveTimeEntry
    {
        get { return ManagerBase<FarmManager>.Instance.getTimeEntry(LinkedFarmEntityInstance); }
    }
    /// <summary>
    /// A fixed rate given to the buyout interface, the same for every seed type.
    /// </summary>
    public float CashPerSecond
    {
        get { return 0.2f; }
    }

    /// <summary>
    /// The buyout UI is anchored at the seed's world position.
    /// </summary>
    public Vector3 TimeBuyoutUIPosition()
    {
        return transform.position;
    }

    public SpritePath ThumbnailInformation()
    {
        return LinkedFarmEntityBase.ItemInfo.Thumbnail;
    }
}
