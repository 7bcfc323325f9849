/*
 * Drives a farm animal in the scene: it builds the animal's model from asset bundles, maps the
 * saved animal state to a feed, wait and harvest cycle, and turns clicks into farm commands. The
 * model loads asynchronously, so colliders, pathfinding updates and the state-driven animation
 * loop are set up inside the material-load callback rather than in initialize. getState combines
 * the stored state string with the FarmManager time entry, and getIngameState reduces that to the
 * base State enum that nextAnimationIn uses to choose a clip. Feeding and harvesting are queued
 * through FarmPlayerController, and requirements are checked again when the command runs.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using FluxCore;

public sealed class FarmEntityIngameAnimal : FarmEntityIngameBase, IUserIntractable, ICanTimeBuyout {
    // Related PlayerFarmEntityInstance or building
    #region Visual Related

	public override void initialize(FarmEntityInstance farmEntityInstance)
	{
		this.LinkedFarmEntityInstance = farmEntityInstance;

		this.visualCreationSequence();
		this.setTransform();

        this.setName();
        this.OnInitialize();
	}
    /// <summary>
    /// Wraps the model's legacy Animation. It stays null when the animal is locked or the model has
    /// no Animation, and nextAnimationIn then exits at once.
    /// </summary>
    FarmAnimation selfAnimation;
    protected override void createVisualsUnderRoot()
    {
        // Locked and unlocked animals use different model entries, so this index depends on the
        // unlock state at the moment the visuals are built. The base unlock handler rebuilds the
        // visuals when that state changes.
        int entityInstanceState = this.isUnlocked() ? FarmEntityAnimal.DEFAULT_MODELINFO_INDEX : FarmEntityAnimal.LOCKED_MODELINFO_INDEX;
        ModelInfo modelInfo = this.LinkedFarmEntityBase.ModelInfoStateList[entityInstanceState].modelInfo;
        // The name is captured now so that ReleaseUnloadLock later uses the same key that was
        // passed to GetAssetBundle, even if setName renames the object before the callback runs.
        string meshLockKey = this.gameObject.name;
        SingletonComponent<AssetBundleManager>.Instance.GetAssetBundle(modelInfo.MeshName, delegate(AssetBundle meshAssetBundle) {
            //Load Mesh
            GameObject createdVisual = GameObject.Instantiate(meshAssetBundle.LoadAsset(modelInfo.MeshName, typeof(GameObject)) as GameObject);

            //Material Step
            MaterialInfo matInfo = modelInfo.GetMaterialInfo(0);
            SingletonComponent<AssetBundleManager>.Instance.GetAssetBundle(matInfo.AssetName, delegate(AssetBundle materialAssetBundle) {
                //Load Material
                Material material = materialAssetBundle.LoadAsset<Material>(matInfo.AssetName);
                material.PrepareMaterial(matInfo);

                // Only the first MeshRenderer gets the material, or failing that the first
                // SkinnedMeshRenderer. A model with neither is only logged.
                if (createdVisual.GetComponentInChildren<MeshRenderer>() != null)
                {
                    createdVisual.GetComponentInChildren<MeshRenderer>().material = material;
                }
                else if (createdVisual.GetComponentInChildren<SkinnedMeshRenderer>() != null)
                {
                    createdVisual.GetComponentInChildren<SkinnedMeshRenderer>().material = material;
                }
                else
                {
                    SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(LinkedFarmEntityBase.ItemInfo.Name, " doesn't have model"));
                }

                if (this.isUnlocked())
                {
                    Animation anim = createdVisual.GetComponent<Animation>();
                    if (anim != null)
                    {
                        foreach (string assetName in meshAssetBundle.GetAllAssetNames())
                        {
                            if (assetName.Contains("@"))
                            {
                                string[] res = assetName.Split(new char[] { '/' });
                                string fileName = res[res.Length - 1];
                                fileName = fileName.Split(new char[] { '.' })[0];
                                string clipName = fileName.Split(new char[] { '@' })[1];

                                AnimationClip clip = meshAssetBundle.LoadAsset<AnimationClip>(fileName);
                                // A legacy Animation component plays only legacy clips, so each
                                // clip is flagged before it is added.
                                clip.legacy = true;
                                anim.AddClip(clip, clipName);
                            }
                        }
                        // Clips start only through the nextAnimationIn loop, not on load.
                        anim.playAutomatically = false;
                        selfAnimation = new FarmAnimation(anim);
                    }
                }

                Transform transform = createdVisual.transform;
                transform.parent = this.VisualRoot.transform;
                transform.localPosition = Vector3.zero;
                transform.localEulerAngles = Vector3.zero;
                transform.localScale = Vector3.one;

                // These run here, after the model is parented, because they search VisualRoot's
                // children for slots, meshes and colliders that did not exist before.
                setClickableArea();
                SetUnwalkableCollider();
                transform.gameObject.AddComponent<AStarGraphUpdate>();

                // Starts the state-driven animation loop with no initial delay.
                if (this.isUnlocked()) {
                    selfAnimation = new FarmAnimation(this.VisualRoot.GetComponentInChildren<Animation>());
                    StartCoroutine(nextAnimationIn(0));
                }
                // Released only after the material step, including the clip loads above, has
                // finished using meshAssetBundle.
                SingletonComponent<AssetBundleManager>.Instance.ReleaseUnloadLock(modelInfo.MeshName, meshLockKey);

            });
        }, meshLockKey);
    }

    /// <summary>
    /// Maps animal states onto the shared animation states: Default becomes Idle, Fed becomes
    /// Producing and ReadyToHarvest becomes Ready. Locked falls through to None.
    /// </summary>
    FarmEntityIngameBase.State getIngameState() {
        FarmEntityAnimal.State state = this.getState();
        if (state == FarmEntityAnimal.State.Default) {
            return State.Idle;
        } else if (state == FarmEntityAnimal.State.Fed) {
            return State.Producing;
        } else if (state == FarmEntityAnimal.State.ReadyToHarvest) {
            return State.Ready;
        }   

        return State.None;
    }

    /// <summary>
    /// A self-rescheduling loop: it waits, plays the clip for the current state, then starts a new
    /// coroutine that waits for the returned clip length. For example, a 2.5 second clip schedules
    /// the next choice 2.5 seconds later. Each step is a fresh coroutine, so StopAllCoroutines is
    /// what cuts the chain before a restart.
    /// </summary>
    IEnumerator nextAnimationIn(float seconds) {
        if (selfAnimation == null) {
            yield break;
        }
        yield return new WaitForSeconds(seconds);
        float chosenAnimationClipSeconds = selfAnimation.playStateAnimation(this.getIngameState());
        StartCoroutine(nextAnimationIn(chosenAnimationClipSeconds));
    }

	/// <summary>
	/// Fallback chain: colliders come from 'clickable_slots' markers if any are found, otherwise
	/// from MeshFilter models, otherwise from SkinnedMeshRenderer models. Each step runs only when
	/// the previous one returned false.
	/// </summary>
	protected override void setClickableArea() {
		
		if(!Util.AddColidersToSlots(this.VisualRoot, "clickable_slots")) {
			if(!Util.PutCollidersOnModels<MeshFilter>(this.VisualRoot.transform)) {
				Util.PutCollidersOnModels<SkinnedMeshRenderer>(this.VisualRoot.transform);
			}
		}
	}
	#endregion

    // Related FarmEntityAnimal
    #region Business Logic
    public FarmEntityAnimal.State getState() {
        // Locked is derived from the instance and is never read from the stored state string.
        if (!this.isUnlocked()) {
            return FarmEntityAnimal.State.Locked;
        }

        if (this.LinkedPlayerFarmEntityInstance.state == FarmEntityAnimal.State.Default.ToString()) {
            return FarmEntityAnimal.State.Default;
        }
        else if (this.LinkedPlayerFarmEntityInstance.state == FarmEntityAnimal.State.Fed.ToString()) {
            // A stored 'Fed' is split by the FarmManager timer: while a time entry exists the
            // animal is still producing, and once the entry is gone it is ready to harvest.
            if (ManagerBase<FarmManager>.Instance.doesTimeEntryExists(this.LinkedFarmEntityInstance)) {
                return FarmEntityAnimal.State.Fed;
            }
            else {
                return FarmEntityAnimal.State.ReadyToHarvest;
            }
        }
        // Any other stored string is logged and overwritten with 'Default', so the animal falls
        // back to waiting for food.
        SingletonComponent<LogManager>.Instance.logError("Unstable animal state");
        LinkedPlayerFarmEntityInstance.state = FarmEntityAnimal.State.Default.ToString();
        return FarmEntityAnimal.State.Default;
    }
    #endregion

    ActionParameter actionParam;
    #region Overrides
    protected override void OnInitialize()
    { 
        // Cached once at initialize. The harvest callback reads its drop table for the lucky
        // drops.
        actionParam = LinkedFarmEntityProducer.CollectProducerActionParameter;
    }
    public override void OnFarmProducerFinished(PlayerFarmEntityInstance pfei)
    {
    }
    #endregion

    #region IUserIntractable
    /// <summary>
    /// Any press on the animal sends the default-state intent to FarmUserControl.
    /// </summary>
    public void OnDown() {
		FarmUserControl.Instance.processStateInput(FarmStateInput.Create(FarmStateIntent.DefaultState, this));
	}
    public void OnUp()
    {
    }
    public void OnClick()
    {
        FarmEntityAnimal.State state = this.getState();
        if (state == FarmEntityAnimal.State.Locked)
        {
            // The bubble is added under the center UI anchor, then pinned slightly below this
            // animal by UIFollowTarget. Its text fills 'requiredlevel' with the HC skill level
            // that the instance requires.
            OneLineInfoBubble infoBubble = NGUITools.AddChild(
                    Util.FindAnchor(UIAnchor.Side.Center).gameObject,
                    Resources.Load<GameObject>("Prefabs/Menu/InformationBubble")).GetComponent<OneLineInfoBubble>();

            infoBubble.PointTo(Vector3.zero, OneLineInfoBubble.InfoBubbleDirection.Down);
            UIFollowTarget followTarget = infoBubble.gameObject.AddComponent<UIFollowTarget>();
            followTarget.target = this.transform;
            followTarget.followOffset = Vector2.up * -0.05f;
            followTarget.repositionSelfToTarget();

            LocalizedLabelUI labelUI = infoBubble.information.gameObject.GetComponent<LocalizedLabelUI>();
            labelUI.SetLocalizationTextKey("ui.menu.farm.animal.unlocklevelinformation", new string[] { "requiredlevel", LinkedFarmEntityInstance.GetRequiredSkill(SkillType.HC).ToString() });
        }
        else if (state == FarmEntityAnimal.State.Default)
        {
            // Check requirements and set the timer
            if (LinkedFarmEntityProducer.SetProducerActionParameter.CheckNeedRequirements() && LinkedFarmEntityProducer.SetProducerActionParameter.CheckEnergyRequirement(false))
            {
                // Requirements are checked now to decide whether to queue the command, and again
                // in the first callback when the command runs; that callback can refuse and show
                // the energy popup. Only when it returns true does the second callback spend needs
                // and energy, mark the animal fed and restart the animation loop so the Producing
                // clip is chosen.
                FarmPlayerController.Instance.DoFarmCommand(new FarmCommand(this.transform.position,
                    FarmCommand.CreateFarmCallback(
                    () =>
                    {
                        bool isReqs = LinkedFarmEntityProducer.SetProducerActionParameter.CheckNeedRequirements();
                        bool isEnergy = LinkedFarmEntityProducer.SetProducerActionParameter.CheckEnergyRequirement(false);
                        if (!isEnergy)
                        {
                            ConfirmationPopUp.CreateNotEnoughEnergyPopUp();
                        }
                        return isReqs && isEnergy;
                    },
                    () =>
                    {
                        LinkedFarmEntityProducer.SetProducerActionParameter.AffectNeeds(false, 0, 0);
                        LinkedFarmEntityProducer.SetProducerActionParameter.AffectEnergy(0, 0);
                        ManagerBase<FarmManager>.Instance.feedAnimal(this);
                        this.StopAllCoroutines();
                        StartCoroutine(nextAnimationIn(0));
                    })
                    , this.gameObject));
                // Plays the default clip of an Animation on this object itself, which is separate
                // from the model's clips under VisualRoot.
                this.gameObject.GetComponent<Animation>().Play();
            }
            else if (!LinkedFarmEntityProducer.SetProducerActionParameter.CheckEnergyRequirement(false))
            {
                ConfirmationPopUp.CreateNotEnoughEnergyPopUp();
            }
        }
        else if (state == FarmEntityAnimal.State.Fed)
        {
            // Show the time buyout.
            FarmTimeBuyoutControl.Instance.showBuyout(this);
        }
        else if (state == FarmEntityAnimal.State.ReadyToHarvest)
        {
            // Check need requirements and get the harvest.
            if (LinkedFarmEntityProducer.CollectProducerActionParameter.CheckNeedRequirements() && LinkedFarmEntityProducer.CollectProducerActionParameter.CheckEnergyRequirement(false))
            {
                // Uses the same two-phase pattern as feeding. The action calls GetLuckyDrops(1)
                // and throws each returned drop upward and back with a small random sideways
                // spread, adds one cosmetic drop and the fixed rewards, then tells FarmManager the
                // producer was collected.
                FarmPlayerController.Instance.DoFarmCommand(new FarmCommand(this.transform.position,
                    FarmCommand.CreateFarmCallback(
                    () =>
                    {
                        bool isReqs = LinkedFarmEntityProducer.CollectProducerActionParameter.CheckNeedRequirements();
                        bool isEnergy = LinkedFarmEntityProducer.CollectProducerActionParameter.CheckEnergyRequirement(false);
                        if (!isEnergy)
                        {
                            ConfirmationPopUp.CreateNotEnoughEnergyPopUp();
                        }
                        return isReqs && isEnergy;
                    },
                    () =>
                    {
                        LinkedFarmEntityProducer.CollectProducerActionParameter.AffectNeeds(false, 0, 0);
                        LinkedFarmEntityProducer.CollectProducerActionParameter.AffectEnergy(0, 0);
                        List<Drop> luckyDrops = actionParam.DropItems.GetLuckyDrops(1);
                        foreach (Drop drop in luckyDrops)
                        {
                            UIDropFactory.ThrowDrop(drop, 0, 0, this.transform.position, new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), 1, -0.3f).normalized * 180f, Vector2.one * 240);
                        }
                        ThrowCosmeticDrops(1);
                        ThrowRewards();
                        ManagerBase<FarmManager>.Instance.producerCollected(LinkedFarmEntityInstance);
                    })
                    , this.gameObject));

                this.gameObject.GetComponent<Animation>().Play();
            }
            else if (!LinkedFarmEntityProducer.CollectProducerActionParameter.CheckEnergyRequirement(false))
            {
                ConfirmationPopUp.CreateNotEnoughEnergyPopUp();
            }
        }
        else
        {
            SingletonComponent<LogManager>.Instance.logError("Unknown animal state");
        }
    }
    public void OnDrag(Touch touch, bool exceedClickTreshold)
    {
        // A drag under the click threshold does nothing here.
        if (exceedClickTreshold)
        {
            Camera.main.GetComponent<CameraScrollController>().SlideCamera(touch, false);
            FarmUserControl.Instance.processStateInput(FarmStateInput.Create(FarmStateIntent.DefaultState, this));
        }
    }
    public void OnHold() {
    }
    #endregion

    #region ICanTimeBuyout
    public void OnTimeBuyoutAction()
    {
    }
    public ActiveTimeEntry ActiveTimeEntry
    {
        get { return ManagerBase<FarmManager>.Instance.getTimeEntry(LinkedFarmEntityInstance); }
    }

    public float CashPerSecond
    {
        // A fixed rate handed to the time buyout UI, the same for every animal.
        get { return 0.2f; }
    }

    public Vector3 TimeBuyoutUIPosition()
    {
        // Anchors the buyout UI at the center of the first BoxCollider under this object. With no
        // BoxCollider, it falls back to the object's pivot.
        BoxCollider collider = this.GetComponentInChildren<BoxCollider>();
        if (collider == null)
            return this.transform.position;
        return collider.bounds.center;
    }
    public com.calnero.xml.SpritePath ThumbnailInformation()
    {
        return this.LinkedFarmEntityBase.ItemInfo.Thumbnail;
    }
    #endregion
}
