/*
 * Drives a farm decoration in the scene that produces on a cooldown. It loads its model from asset
 * bundles the same way the animal does, and its state comes only from the lock and from whether
 * FarmManager holds a time entry for it. Clicking a ready decoration collects at once, without a
 * queued FarmCommand: it throws drops and rewards, reports the collection and calls
 * cooldownFarmDecoration. Clicking while it waits opens the time buyout.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FluxCore;

public sealed class FarmEntityIngameDecoration : FarmEntityIngameBase, IUserIntractable, ICanTimeBuyout {
    // Related PlayerFarmEntityInstance or building
    #region Visual Related

    #region Visual
    FarmAnimation selfAnimation;
	protected override void createVisualsUnderRoot() {
        // Locked and unlocked decorations use different model entries.
        int entityInstanceState = this.isUnlocked() ? FarmEntityDecoration.DEFAULT_MODELINFO_INDEX : FarmEntityDecoration.LOCKED_MODELINFO_INDEX;

        ModelInfo modelInfo = this.LinkedFarmEntityBase.ModelInfoStateList[entityInstanceState].modelInfo;
        // Captured now so that ReleaseUnloadLock uses the same key that was passed to
        // GetAssetBundle, even if setName renames the object before the callback runs.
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

                // Unlike animals, every renderer under the model, including inactive ones, gets
                // the material.
                foreach (MeshRenderer meshRenderer in createdVisual.GetComponentsInChildren<MeshRenderer>(true)) {
                    meshRenderer.material = material;
                }

                foreach (SkinnedMeshRenderer sMeshRenderer in createdVisual.GetComponentsInChildren<SkinnedMeshRenderer>(true)) {
                    sMeshRenderer.material = material;
                }

                if (this.isUnlocked()) {
                    Animation anim = createdVisual.GetComponent<Animation>();
                    if (anim != null) {
                        foreach (string assetName in meshAssetBundle.GetAllAssetNames()) {
                            if (assetName.Contains("@")) {
                                string[] res = assetName.Split(new char[] { '/' });
                                string fileName = res[res.Length - 1];
                                fileName = fileName.Split(new char[] { '.' })[0];
                                string clipName = fileName.Split(new char[] { '@' })[1];

                                AnimationClip clip = meshAssetBundle.LoadAsset<AnimationClip>(fileName);
                                clip.legacy = true;
                                anim.AddClip(clip, clipName);
                            }
                        }
                        selfAnimation = new FarmAnimation(anim);
                    }
                    else {
                        // Unlocked decorations are expected to carry an Animation, and the log
                        // names the producer and the instance.
                        SingletonComponent<LogManager>.Instance.logError("No animation component on: " + this.LinkedFarmEntityProducer.ItemInfo.Name + ": " + this.LinkedPlayerFarmEntityInstance.farmEntityInstanceName);
                    }
                }

                Transform transform = createdVisual.transform;
                transform.parent = this.VisualRoot.transform;
                transform.localPosition = Vector3.zero;
                transform.localEulerAngles = Vector3.zero;
                transform.localScale = Vector3.one;

                // These run only now, because the model is under VisualRoot only from this point
                // on.
                setClickableArea();
                SetUnwalkableCollider();
                transform.gameObject.AddComponent<AStarGraphUpdate>();
                // Released after the clip loads, which are the last use of the mesh bundle.
                SingletonComponent<AssetBundleManager>.Instance.ReleaseUnloadLock(modelInfo.MeshName, meshLockKey);

            });
        }, meshLockKey);
    }

    /// <summary>
    /// The clickable area and unwalkable colliders are left to the load callback in
    /// createVisualsUnderRoot.
    /// </summary>
    public override void initialize(FarmEntityInstance farmEntityInstance) {
        this.LinkedFarmEntityInstance = farmEntityInstance;

        this.visualCreationSequence();
        this.setTransform();

        this.setName();
        this.OnInitialize();
    }
    #endregion

	protected override void setClickableArea() {
		
		if(!Util.AddColidersToSlots(this.VisualRoot, "clickable_slots")) {
			if(!Util.PutCollidersOnModels<MeshFilter>(this.VisualRoot.transform)) {
				Util.PutCollidersOnModels<SkinnedMeshRenderer>(this.VisualRoot.transform);
			}
		}
	}
	#endregion

    // Related FarmEntityDecoration
    #region Business Logic
    public FarmEntityDecoration.State getState() {
        // No stored state string is involved: a time entry means the decoration is still on
        // cooldown (Waiting), and without one it can be collected.
        if(this.isUnlocked() == false) {
            return FarmEntityDecoration.State.Locked;
        }
        else {
            if (ManagerBase<FarmManager>.Instance.doesTimeEntryExists(LinkedFarmEntityInstance)) { //If time entry is here its Tended
                return FarmEntityDecoration.State.Waiting;
            }
            else {
                return FarmEntityDecoration.State.ReadyForHarvest;
            }
        }
    }
    #endregion

    ActionParameter actionParam;

    #region Overrides
    protected override void OnInitialize()
    {
        // Caches the collect parameter, whose drop table supplies the lucky drops on collect.
        actionParam = LinkedFarmEntityProducer.CollectProducerActionParameter;
    }
    #endregion

    #region IUserIntractable
    public void OnDown() {
		FarmUserControl.Instance.processStateInput(FarmStateInput.Create(FarmStateIntent.DefaultState, this));
	}
    public void OnUp()
    {
    }
    public void OnClick()
    {
        FarmEntityDecoration.State state = this.getState();
        if (state == FarmEntityDecoration.State.Locked)
        {
            OneLineInfoBubble infoBubble = NGUITools.AddChild(
                    Util.FindAnchor(UIAnchor.Side.Center).gameObject,
                    Resources.Load<GameObject>("Prefabs/Menu/InformationBubble")).GetComponent<OneLineInfoBubble>();

            infoBubble.PointTo(Vector3.zero, OneLineInfoBubble.InfoBubbleDirection.Down);
            UIFollowTarget followTarget = infoBubble.gameObject.AddComponent<UIFollowTarget>();
            followTarget.target = this.transform;
            followTarget.followOffset = Vector2.up * -0.05f;
            followTarget.repositionSelfToTarget();

            LocalizedLabelUI labelUI = infoBubble.information.gameObject.GetComponent<LocalizedLabelUI>();
            labelUI.SetLocalizationTextKey("ui.menu.farm.decoration.unlocklevelinformation", new string[] { "requiredlevel", LinkedFarmEntityInstance.GetRequiredSkill(SkillType.HC).ToString() });
        }
        else if (state == FarmEntityDecoration.State.Waiting)
        {
            // Show the time buyout.
            FarmTimeBuyoutControl.Instance.showBuyout(this);
        }
        else if (state == FarmEntityDecoration.State.ReadyForHarvest)
        {
            // Check need requirements and get the harvest.
            if (LinkedFarmEntityProducer.CollectProducerActionParameter.CheckNeedRequirements() && LinkedFarmEntityProducer.CollectProducerActionParameter.CheckEnergyRequirement(false))
            {

                // Collection runs immediately on click. Energy and needs are spent first, then
                // drops, a cosmetic drop and rewards are thrown, and only then does FarmManager
                // record the collection and start the cooldown.
                this.LinkedFarmEntityProducer.CollectProducerActionParameter.AffectEnergy(0, 0);
                this.LinkedFarmEntityProducer.CollectProducerActionParameter.AffectNeeds(false, 0, 0);
                List<Drop> luckyDrops = actionParam.DropItems.GetLuckyDrops(1);
                foreach (Drop drop in luckyDrops)
                {
                    UIDropFactory.ThrowDrop(drop, 0, 0, this.transform.position, new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), 1, -0.3f).normalized * 180f, Vector2.one * 240);
                }
                ThrowCosmeticDrops(1);
                ThrowRewards();
                ManagerBase<FarmManager>.Instance.producerCollected(this.LinkedFarmEntityInstance);
                ManagerBase<FarmManager>.Instance.cooldownFarmDecoration(this);
                // A missing FarmAnimation only logs; the Animation on this object itself still
                // plays below.
                if (this.selfAnimation != null)
                {
                    selfAnimation.playOneShotCollectAnimation();
                }
                else
                {
                    SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString("FarmEntity: ", this.LinkedFarmEntityBase.ItemInfo.Name, " doesn't have FarmAnimation"));
                }
                this.gameObject.GetComponent<Animation>().Play();

            }
            else
            {
                    // An energy shortfall shows the popup, and in either failure case the unmet
                    // requirement is logged.
                    if (!LinkedFarmEntityProducer.CollectProducerActionParameter.CheckEnergyRequirement(false))
                {
                    ConfirmationPopUp.CreateNotEnoughEnergyPopUp();
                }
                Debug.LogError("Need requirements arent met for set");
            }
        }
        else
        {
            SingletonComponent<LogManager>.Instance.logError("Unknown decoration state");
        }
    }
    public void OnDrag(Touch touch, bool exceedClickTreshold)
    {
        // Only a drag past the click threshold pans the camera and resets farm input.
        if(exceedClickTreshold) {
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
        // The same fixed buyout rate as animals.
        get { return 0.2f; }
    }

    public Vector3 TimeBuyoutUIPosition()
    {
        // Unlike animals, the buyout UI is placed at the object's pivot rather than at a
        // collider's center.
        return this.transform.position;
    }
    public com.calnero.xml.SpritePath ThumbnailInformation()
    {
        return this.LinkedFarmEntityBase.ItemInfo.Thumbnail;
    }
    #endregion
}
