using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FluxCore;
using FluxCore.Adaptors;
using com.calnero.requirements;
using com.calnero.tracer;

//! --------
//! FarmManager.cs
//! Manager for the "Farm" game element

/*! \brief FarmManager for the Farm
    
    This is the manager class for "Farm" like entities
*/
public class FarmManager : ManagerBase<FarmManager>, ITimeRegister, ISkillSubscriber
{

    [Flags]
    public enum EventType
    {
        None = 0, // Nothing
        FarmEntityInstanceUnlocked = 1 << 0, // new seed;
        ProducerCollected = 1 << 1, // output animal, fruit
        ProducerFinished = 1 << 2, // animal or fruit finished growing
        /// <summary>
        /// ~0 is -1 as an int, with every bit set.
        /// </summary>
        ALL = ~0,
    }

    private List<FarmEntityBase> farmEntityBaseList;
    private List<FarmEntityInstance> farmEntityInstanceList;
    private PlayerFarmEntityInstance.Collection playerFarmEntityInstanceCollection;

    public List<FarmEntityInstance> FarmEntityInstanceList
    {
        get { return farmEntityInstanceList; }
    }

    //* Events

    //* event OnFarmEntityInstanceUnlocked is called when a new FarmEntityInstance becomes unlocked
    public event Action<PlayerFarmEntityInstance> OnFarmEntityInstanceUnlocked;
    //* event OnFarmProducerCollected is called when a producer is collected
    public event Action<PlayerFarmEntityInstance> OnFarmProducerCollected;
    //* event OnFarmProducerFinished is called when a producer finished 
    public event Action<PlayerFarmEntityInstance> OnFarmProducerFinished;

    /*!-----------------------------------
      * MonoBehaviour functions
    \*-----------------------------------*/

    /*!
        \brief Behaviour: Raises when an object spawns
    */
    void Start()
    {
        Init();
    }


    /*!-----------------------------------
      * ManagerBase functions
    \*-----------------------------------*/

    public override System.Collections.IEnumerator InitializeManager()
    {
        farmEntityBaseList = new List<FarmEntityBase>();

        //! ---- Fill the entity base list first
        // we load the farm entity data
        FarmEntityData.Collection tmpFarmEntityDataCollection = null;
        // The yield waits for the load. The loop below reads the collection the callback assigned,
        // so a null collection throws there.
        yield return SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<FarmEntityData.Collection>(
            "FarmEntityDataCollection",
            (loadedFarmEntityDataCollection) => { tmpFarmEntityDataCollection = loadedFarmEntityDataCollection; },
            false, XmlSourceType.Local);

        // we use the farm entity data to create farm entities
        // farmEntityBaes is a dynamic object that will be created once out of the data
        foreach (FarmEntityData farmEntityData in tmpFarmEntityDataCollection.farmEntityDataList)
        {
            farmEntityBaseList.Add(FarmEntityFactory.createFarmEntity(farmEntityData));
        }

        //! ---- Fill the entity instance list later;
        //! using the entity bases
        //! to find out what id they are using
        farmEntityInstanceList = new List<FarmEntityInstance>();

        //! ---- Fill the entity instance list

        // we load the farm entity data
        FarmEntityInstance.Collection tmpFarmEntityInstanceDataCollection = null;
        yield return SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<FarmEntityInstance.Collection>(
            "FarmEntityInstanceCollection",
            (loadedFarmEntityInstanceCollection) => { tmpFarmEntityInstanceDataCollection = loadedFarmEntityInstanceCollection; },
            false, XmlSourceType.Local);

        farmEntityInstanceList = tmpFarmEntityInstanceDataCollection.farmEntityInstanceList;

        foreach (FarmEntityInstance fei in farmEntityInstanceList)
        {
            // Bases must already be filled, because getFarmEntityBase searches farmEntityBaseList.
            // An unmatched farmEntityDataName leaves FarmEntityBase null, since Find returns null
            // when nothing matches.
            fei.FarmEntityBase = getFarmEntityBase(fei.farmEntityDataName);
        }

        //! ---- Load which entities are unlocked for instantiation via xml
        playerFarmEntityInstanceCollection = PlayerFarmEntityInstance.Collection.loadFromXml("XML/PlayerFarmEntityInstanceCollection");

        //! ---- Instantiate the entities and make them recognize their relations
        foreach (PlayerFarmEntityInstance pfei in playerFarmEntityInstanceCollection.playerFarmEntityInstanceList)
        {
            // Instances must already be linked. An unmatched farmEntityInstanceName leaves
            // FarmEntityInstance null.
            pfei.FarmEntityInstance = getFarmEntityInstance(pfei.farmEntityInstanceName);
        }

        // Time entries are keyed by instance name and resolved through farmEntityInstanceList in
        // onTimeFinish, so this starts only after every list is filled and linked.
        StartRegisterToTimeManagerCoroutine();

        yield return null;
        SetManagerReady();
    }

    public override void InitializeRequiredBundles()
    {
        // These names match the collection names loaded in InitializeManager.
        prioritizedBundles.Add("FarmEntityDataCollection");
        prioritizedBundles.Add("FarmEntityInstanceCollection");
    }

	//SAVE
	public override void Save ()
	{
		// manager init status check
		if (!IsReady())
			return;
         
        // Same path that InitializeManager loads from, so the next start reads what is saved here.
        playerFarmEntityInstanceCollection.saveToXml("XML/PlayerFarmEntityInstanceCollection");
	}

    /*!-----------------------------------
      * FarmEvent functions
    \*-----------------------------------*/

    /*!
     * \brief AddDelegate: Add subscriber object wanting get (new) FarmEntityInstance event 
     *
     * \param Subscriber object.
     * \return void.
     */

    public void AddDelegate(IFarmSubscriber subscriber, EventType eventTypeOptions)
    {
        if (subscriber != null)
        {
            // None matches none of the flag tests below; it is logged instead of being ignored
            // silently.
            if (eventTypeOptions == EventType.None)
            {
				SingletonComponent<LogManager>.Instance.logError("A None type tried to register for " );
                return;
            }

            // Each flag is tested on its own, so a combined mask subscribes to several events in
            // one call. ALL (~0) has every bit set and passes all three tests.
            if ((eventTypeOptions & EventType.FarmEntityInstanceUnlocked) == EventType.FarmEntityInstanceUnlocked)
            {
                // Multicast delegates keep duplicates. Adding the same flag twice makes the
                // subscriber receive each event twice, and one RemoveDelegate call removes only
                // one copy.
                OnFarmEntityInstanceUnlocked += subscriber.OnFarmEntityInstanceUnlocked;
            }

            if ((eventTypeOptions & EventType.ProducerCollected) == EventType.ProducerCollected)
            {
                OnFarmProducerCollected += subscriber.OnFarmProducerCollected;
			}

            if ((eventTypeOptions & EventType.ProducerFinished) == EventType.ProducerFinished)
            {
                OnFarmProducerFinished += subscriber.OnFarmProducerFinished;
            }
        }
        else
        {
			SingletonComponent<LogManager>.Instance.logError("Couldn't add delegate of: " );
        }
    }

    /*!
     * \brief RemoveDelegate: Remove assigned subscriber object 
     *
     * \param Subscriber object.
     * \return void.
     */
    public void RemoveDelegate(IFarmSubscriber subscriber, EventType eventTypeOptions)
    {
        if (subscriber != null)
        {
            if (eventTypeOptions == EventType.None)
            {
				SingletonComponent<LogManager>.Instance.logError("A None type tried to register for " );
                return;
            }

            if ((eventTypeOptions & EventType.FarmEntityInstanceUnlocked) == EventType.FarmEntityInstanceUnlocked)
            {
                // Removing a handler that was never added leaves the event unchanged.
                OnFarmEntityInstanceUnlocked -= subscriber.OnFarmEntityInstanceUnlocked;
            }

            if ((eventTypeOptions & EventType.ProducerCollected) == EventType.ProducerCollected)
            {
                OnFarmProducerCollected -= subscriber.OnFarmProducerCollected;
			}

            if ((eventTypeOptions & EventType.ProducerFinished) == EventType.ProducerFinished)
            {
                OnFarmProducerFinished -= subscriber.OnFarmProducerFinished;
            }
        }
        else
        {
			SingletonComponent<LogManager>.Instance.logError("Couldn't remove delegate from: " );
        }
    }

    public override void Subscribe()
    {
        base.Subscribe ();

        // If SkillManager is not active when Subscribe runs, this manager is not registered, and
        // skill-driven unlocking does not happen.
        if (ManagerBase<SkillManager>.IsManagerActive())
        {
            ManagerBase<SkillManager>.Instance.AddDelegate(this);
        }
    }

    public override void CancelSubscription()
    {
        base.CancelSubscription ();

        if (ManagerBase<SkillManager>.IsManagerActive())
        {
            ManagerBase<SkillManager>.Instance.RemoveDelegate(this);
        }
    }


    /*!-----------------------------------
      * SkillFarmEvent functions
    \*-----------------------------------*/
    /*!
     * \brief Callback function from the Skillmanager after a Skill is refreshed
     *
     * \params Refreshed skill 
     * \return void.
     */
    public void SkillRefreshed(ActiveSkill refreshedSkill)
    {
        // Exact, case-sensitive name match; refreshes of every other skill are ignored.
        if (refreshedSkill.SkillInfo.Name == "Farming")
        {
            unlockViableFarmEntityInstances();
        }
    }

    /*!
     * \brief Provides the fireing capability of the ProducerFinished event to farm entites
     *
     * \params FarmEntityInstance
     * \return void.
     */
    public void fireProducerFinishedEvent(FarmEntityInstance fei)
    {
        // Non-producers fire nothing. The null check avoids invoking an event that has no
        // subscribers.
        if (fei.FarmEntityBase is FarmEntityProducer && OnFarmProducerFinished != null)
        {
            OnFarmProducerFinished(getPlayerFarmEntityInstance(fei));
        }
    }

    /*!-----------------------------------
      * OnTimeFinish functions
    \*-----------------------------------*/

    protected override void CheckExistingObjects()
    {
        SingletonComponent<TimeManager>.Instance.reboundAllTimeEntries(gameObject);
    }

    /*!
        \brief
            Callback function of time manager when the time entry of a farm entity instance finishes.
            If it is a farm producer, an event is fired; a notification is shown.
        \sa clientObjectKey
        \sa callTimes
    */
    public void onTimeFinish(
        string clientObjectKey,
        int callTimes = 1)
    {

        // The key is the instance name that putSeedOn, waterTree, feedAnimal and
        // cooldownFarmDecoration pass to startTimeEntry. Find returns null when no instance has
        // that name.
        FarmEntityInstance fei = getFarmEntityInstance(clientObjectKey);

        if (fei == null)
        {
			SingletonComponent<LogManager>.Instance.logError( FluxUtils.stringArrayToString(new String[] { clientObjectKey, ": doesn't have a " }));
            return;

        }

        // notify subscribers
        if (fei.FarmEntityBase is FarmEntityProducer &&
            OnFarmProducerFinished != null)
        {
            OnFarmProducerFinished(getPlayerFarmEntityInstance(fei));
        }

        // show the notification to let the player know
        NotificationInformationFarm tmpNotificationInformationFarm = new NotificationInformationFarm(fei.FarmEntityBase);
        SingletonComponent<NotificationManager>.Instance.AddNotification(tmpNotificationInformationFarm);

        Debug.LogError ("Unimplemented method: " + clientObjectKey + " - " + Timestamp.GetServerDateTime().ToString() + " --> " + Timestamp.GetServerDateTime().Millisecond);
    }

    /*!
     * \brief To delete a time entry of a FarmEntityInstance, no farm entity instance related code should run since its entity doesn't exists.
     *
     * \params FarmEntityInstance
     * \return void.
     */
    public void deleteTimeEntry(FarmEntityInstance fei)
    {
        if (fei == null)
        {
			SingletonComponent<LogManager>.Instance.logError("Can't delete TimeEntry. Given FarmEntityInstance is null" );
            return;
        }

        // An entry is deleted only when one exists; otherwise the request is logged.
        if (doesTimeEntryExists(fei))
        {
            SingletonComponent<TimeManager>.Instance.deleteTimeEntry(gameObject, fei.name, true);
        }
        else
        {
			SingletonComponent<LogManager>.Instance.logError( FluxUtils.stringArrayToString(new String[] { "Requested to Delete TimeEntry for FarmEntity: ", fei.name, " which doesn't have a TimeEntry" }));
            return;
        }
    }

    /*!
     * \brief To get a time entry of a FarmEntityInstance
     *
     * \params FarmEntityInstance
     * \return ActiveTimeEntry
     */
    public ActiveTimeEntry getTimeEntry(FarmEntityInstance fei)
    {
        if (fei == null)
        {
			SingletonComponent<LogManager>.Instance.logError("Given FarmEntityInstance is null" );
            return null;
        }

        // Entries are looked up by this gameObject plus fei.name, so instance names must be
        // unique. Two instances with the same name would share one entry, and
        // getFarmEntityInstance returns only the first match.
        return SingletonComponent<TimeManager>.Instance.getActiveEntry(gameObject, fei.name);
    }

    /*!
     * \brief Defines if the given FarmEntityInstance has an associated TimeEntry
     *
     * \params FarmEntityInstance
     * \return bool
     */
    public bool doesTimeEntryExists(FarmEntityInstance fei)
    {
        // A null fei makes getTimeEntry log and return null, so this returns false after logging.
        return (getTimeEntry(fei) != null);
    }

    /*!-----------------------------------
      * ProducerEvent functions
    \*-----------------------------------*/
    /*!
     * \brief Collect the output of a Farm Entity producer and reset its state
     *
     * \param FarmEntityInstance of the producer.
     * \return void.
     */
    public void producerCollected(FarmEntityInstance fei)
    {
        if (fei == null)
        {
			SingletonComponent<LogManager>.Instance.logError("ProducerCollected recieved a null FarmEntityInstance" );
            return;
        }

        // A null FarmEntityBase also fails this type test.
        if (!(fei.FarmEntityBase is FarmEntityProducer))
        {
			SingletonComponent<LogManager>.Instance.logError( FluxUtils.stringArrayToString(new String[] { "FarmEntityInstance: ", fei.name, " is not a type of a FarmEntityProducer" }));
            return;
        }

        PlayerFarmEntityInstance pfei = getPlayerFarmEntityInstance(fei);

        if (pfei == null)
        {
			SingletonComponent<LogManager>.Instance.logError( FluxUtils.stringArrayToString(new String[] { "A FarmProducer FarmEntityInstance: ", fei.name, " has been collected in unlocked state" }));
            return;
        }

		SingletonComponent<TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.TASK_FARM_COLLECT, new string[] { "FarmItem", fei.name });
		SingletonComponent<TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.TASK_COLLECT_FARM_PRODUCER, new string[] { "FarmCategory", fei.FarmEntityBase.EntityType.ToString() });

        // Subscribers are notified before the state reset below, so handlers still see the
        // collected state.
        if (OnFarmProducerCollected != null)
        {
            OnFarmProducerCollected(pfei);
        }

        // Reset to the base's DefaultState when it implements ICanProvideDefaultState; otherwise
        // the state becomes "0".
        pfei.state = fei.FarmEntityBase is ICanProvideDefaultState ? (fei.FarmEntityBase as ICanProvideDefaultState).DefaultState : "0";
    }

    /*!
     * \brief For a plot to start a time entry, adding id of the given seed to plot's state
     *
     * \params FarmEntityIngamePlot
     * \params FarmEntityProducer(seed)
     * \return void.
     */
    public void putSeedOn(FarmEntityIngamePlot farmPlotIngame, FarmEntityProducer seed)
    {
        if (farmPlotIngame == null)
        {
			SingletonComponent<LogManager>.Instance.logError("Given FarmPlot is null" );
            return;
        }

        if (seed == null)
        {
			SingletonComponent<LogManager>.Instance.logError("Given Seed is null" );
            return;
        }

        if (!farmPlotIngame.isUnlocked())
        {
			SingletonComponent<LogManager>.Instance.logError("Given FarmPlot is not unlocked" );
            return;
        }

        // Only one time entry per instance; a running entry means the plot is already seeded.
        if (doesTimeEntryExists(farmPlotIngame.LinkedFarmEntityInstance))
        {
			SingletonComponent<LogManager>.Instance.logError( FluxUtils.stringArrayToString(new String[] { "Requested to put seed on an already seeded plot: ", farmPlotIngame.LinkedFarmEntityInstance.name }));
            return;
        }

        SingletonComponent<TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.TASK_PLANT_FARM_ITEM, new string[] { "FarmPlantItem", seed.ItemInfo.Name });
        SingletonComponent<TimeManager>.Instance.startTimeEntry(gameObject, farmPlotIngame.LinkedFarmEntityInstance.name, seed.Duration);

        // change the plot's state
        farmPlotIngame.LinkedPlayerFarmEntityInstance.state = seed.ItemInfo.Name; // seed farm entity instance name necessary


        // Runs after the state is set, so the check sees the new seed.
        farmPlotIngame.seedCheck();
    }

    /*!
     * \brief For a tree to start a time entry when water is applied
     *
     * \params FarmEntityIngameTree
     * \return void.
     */
    public void waterTree(FarmEntityIngameTree farmTreeIngame)
    {
        if (farmTreeIngame == null)
        {
			SingletonComponent<LogManager>.Instance.logError("Given FarmTree is null" );
            return;
        }

        if (!farmTreeIngame.isUnlocked())
        {
			SingletonComponent<LogManager>.Instance.logError("Given FarmTree is not unlocked" );
            return;
        }

        if (doesTimeEntryExists(farmTreeIngame.LinkedFarmEntityInstance))
        {
			SingletonComponent<LogManager>.Instance.logError("Requested to water a tree that is already watered " + farmTreeIngame.LinkedFarmEntityInstance.name);
            return;
        }

        SingletonComponent<TimeManager>.Instance.startTimeEntry(gameObject, farmTreeIngame.LinkedFarmEntityInstance.name, farmTreeIngame.LinkedFarmEntityProducer.Duration);
        farmTreeIngame.LinkedPlayerFarmEntityInstance.state = FarmEntityTree.State.Watered.ToString();

        // Called after the state change, so the visual shows the Watered state.
        farmTreeIngame.refreshVisual();
    }

    /*!
     * \brief For an animal to start a time entry when feed is applied
     *
     * \params FarmEntityIngameAnimal
     * \return void.
     */
    public void feedAnimal(FarmEntityIngameAnimal farmAnimalIngame)
    {
        if (farmAnimalIngame == null)
        {
			SingletonComponent<LogManager>.Instance.logError("Given FarmAnimal is null" );
            return;
        }

        if (!farmAnimalIngame.isUnlocked())
        {
			SingletonComponent<LogManager>.Instance.logError("Given FarmAnimal is not unlocked" );
            return;
        }

        if (doesTimeEntryExists(farmAnimalIngame.LinkedFarmEntityInstance))
        {
			SingletonComponent<LogManager>.Instance.logError( FluxUtils.stringArrayToString(new String[] { "Requested to feed an animal that is already fed ", farmAnimalIngame.LinkedFarmEntityInstance.name }));
            return;
        }

        SingletonComponent<TimeManager>.Instance.startTimeEntry(gameObject, farmAnimalIngame.LinkedFarmEntityInstance.name, farmAnimalIngame.LinkedFarmEntityProducer.Duration);
        farmAnimalIngame.LinkedPlayerFarmEntityInstance.state = FarmEntityAnimal.State.Fed.ToString();
    }

    /*!
     * \brief For a decoration to start a cooldown time enytry when it's tapped
     *
     * \params FarmEntityIngameDecoration
     * \return void.
     */
    public void cooldownFarmDecoration(FarmEntityIngameDecoration farmDecorationIngame)
    {
        if (farmDecorationIngame == null)
        {
			SingletonComponent<LogManager>.Instance.logError("Given FarmDecoration is null" );
            return;
        }

        if (!farmDecorationIngame.isUnlocked())
        {
			SingletonComponent<LogManager>.Instance.logError("Given FarmDecoration is not unlocked" );
            return;
        }

        if (doesTimeEntryExists(farmDecorationIngame.LinkedFarmEntityInstance))
        {
			SingletonComponent<LogManager>.Instance.logError("Requested cooldown for FarmDecoration that is already on cooldown: " + farmDecorationIngame.LinkedFarmEntityInstance.name);
            return;
        }

        // Decorations get no state change; the running entry alone marks the cooldown, which the
        // doesTimeEntryExists check above tests.
        SingletonComponent<TimeManager>.Instance.startTimeEntry(gameObject, farmDecorationIngame.LinkedFarmEntityInstance.name, farmDecorationIngame.LinkedFarmEntityProducer.Duration);
    }

    /*!
     * \brief Making a FarmEntityInstance unlock it's requirements and able to be instantiated
     *
     * \params FarmEntityInstance
     * \return void.
     */
    public void unlockFarmEntityInstance(FarmEntityInstance farmEntityInstance)
    {
        if (farmEntityInstance == null)
        {
			SingletonComponent<LogManager>.Instance.logError("Given FarmEntityInstance is null" );
            return;
        }

        // This method does not test isUnlocked itself; unlockViableFarmEntityInstances does that
        // before calling it.
        PlayerFarmEntityInstance tmpPlayerFarmEntityInstance = playerFarmEntityInstanceCollection.add(farmEntityInstance);

        if (OnFarmEntityInstanceUnlocked != null)
        {
            OnFarmEntityInstanceUnlocked(tmpPlayerFarmEntityInstance);
        }
    }

    /*!
     * \brief To get a FarmEntityBase searching with it's Item name
     *
     * \params Name of FarmEntityBase in string
     * \return FarmEntityBase
     */
    public FarmEntityBase getFarmEntityBase(string name)
    {
        return farmEntityBaseList.Find(
            (FarmEntityBase fe) =>
            {
                return fe.ItemInfo.Name == name;
            }
        );
    }

    /*!
     * \brief Return the instance list of farm entity bases
     *
     * \params void
     * \return List<FarmEntityBase>
     */
    public List<FarmEntityBase> getFarmEntityBaseList()
    {
        // Callers get the list itself, so changes they make affect every lookup here.
        return farmEntityBaseList;
    }

    /*!
     * \brief First filter the farm entity base list by their types and return the filtered list
     *
     * \params FarmEntityType
     * \return List<FarmEntityBase>
     */
    public List<FarmEntityBase> getFarmEntities(FarmEntityType farmEntityType)
    {
        // Returns a new list on each call, which is empty when no base has that type.
        return farmEntityBaseList.Where((FarmEntityBase fe) => { return fe.EntityType == farmEntityType; }).ToList();
    }

    /*!
     * \brief To get a FarmEntityInstance with its name
     *
     * \params FarmEntityInstance's name in string
     * \return FarmEntityInstance
     */
    public FarmEntityInstance getFarmEntityInstance(string name)
    {
        return farmEntityInstanceList.Find(
            (FarmEntityInstance fei) =>
            {
                return fei.name == name;
            }
        );
    }

    /*!
     * \brief Get the result of unlock requirements of the given FarmEntityInstance over requirements check
     *
     * \params FarmEntityInstance
     * \return Boolean
     */
    public bool areRequirementsMetForUnlock(FarmEntityInstance fei)
    {
        // Aggregate starts from true, so an empty requirementList counts as met and the instance
        // unlocks on the first pass. The && short-circuits: for results true, false, true the
        // running value goes true, false, false, and the third CheckRequirement is never called.
        return fei.requirementList.Aggregate(true, (result, next) =>
            {
                return result && next.CheckRequirement();
            }
        );
    }

    /*!
     * \brief To get a PlayerFarmEntityInstance over a FarmEntityInstance; FarmEntityInstance is the main container of a PlayerFarmEntityInstance
     *
     * \params FarmEntityInstance farmEntityInstance's class instance
     * \return PlayerFarmEntityInstance
     */
    public PlayerFarmEntityInstance getPlayerFarmEntityInstance(FarmEntityInstance fei)
    {
        return playerFarmEntityInstanceCollection.get(fei);
    }

    /*!
     * \brief Unlock all the viable farm entity instances
     *
     * \params void
     * \return void.
     */
    public void unlockViableFarmEntityInstances()
    {
        foreach (FarmEntityInstance fei in farmEntityInstanceList)
        {
            // Already-unlocked instances are skipped, so repeated skill refreshes do not unlock
            // the same instance twice.
            if (areRequirementsMetForUnlock(fei) &&
                getPlayerFarmEntityInstance(fei) == null) //If requirements are met and PlayerFarmEntityInstance is null
            {
                // This runs inside a foreach over farmEntityInstanceList. An unlock handler that
                // adds to or removes from that list makes the enumeration throw
                // InvalidOperationException.
                unlockFarmEntityInstance(fei);
            }
        }
    }

    /*!
     * \brief To check if give FarmEntityInstance is unlocked or not
     *
     * \params FarmEntityInstance
     * \return Boolean
     */
    public bool isUnlocked(FarmEntityInstance fei)
    {
        return (getPlayerFarmEntityInstance(fei) != null);
    }

    /*!
     * \brief To check if the given FarmPlot has any seed on it
     *
     * \params FarmEntityInstance that's plot type
     * \return Boolean
     */
    public bool doesFarmPlotHaveSeed(FarmEntityInstance farmPlotInstance)
    {
        if (farmPlotInstance == null)
        {
			SingletonComponent<LogManager>.Instance.logError("Given FarmEntityInstance is null" );
            return false;
        }

        // FarmEntityBase must be linked; a null base throws here.
        if (farmPlotInstance.FarmEntityBase.EntityType != FarmEntityType.Plot)
        {
			SingletonComponent<LogManager>.Instance.logError("Given FarmEntityInstance is not Plot" );
            return false;
        }

        if (!isUnlocked(farmPlotInstance))
        {
			SingletonComponent<LogManager>.Instance.logError("Given Plot is not unlocked" );
            return false;
        }

        PlayerFarmEntityInstance tmpPlayerFarmEntityInstance = getPlayerFarmEntityInstance(farmPlotInstance);
        string seedId = tmpPlayerFarmEntityInstance.state;

        // "-1" marks an empty plot.
        if (seedId == "-1") // empty
        {
            return false;
        }

        // The plot state holds the seed's ItemInfo.Name as set in putSeedOn, which is the key
        // getFarmEntityBase matches on.
        FarmEntityBase tmpFarmEntityBase = getFarmEntityBase(seedId);

        if (tmpFarmEntityBase == null)
        {
			SingletonComponent<LogManager>.Instance.logError( "Requested seedId: " + seedId + " doesn't exists in game" );
            return false;
        }

        // A name that resolves to a non-seed base does not count as a seed.
        if (tmpFarmEntityBase.EntityType != FarmEntityType.Seed)
        {
			SingletonComponent<LogManager>.Instance.logError( "Requested seedId: " + seedId + " is not seed but: " + tmpFarmEntityBase.EntityType.ToString());
            return false;
        }

        return true;
    }
}
