/*
 * Runs a farm tree in the scene. It loads four model variants from asset bundles, keeps one of
 * them visible to match the tree's current state, loops that state's legacy animations through a
 * self-restarting coroutine, and turns taps into watering, time buyout or harvest. The visual list
 * and the pending-load counter are shared with the asynchronous load callbacks. refreshVisual does
 * nothing until the last of those callbacks has finished. The stored player state string and
 * whether a time entry still exists together decide the state that every other method reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using com.calnero.xml;

public sealed class FarmEntityIngameTree : FarmEntityIngameBase, IUserIntractable, ICanTimeBuyout
{
	#region time buyout interface

	/// <summary>
	/// The growth timer for this tree's farm instance, taken from FarmManager; buyout UI uses it to
	/// price skipping the wait.
	/// </summary>
	public ActiveTimeEntry ActiveTimeEntry
	{
		get
		{
			return FarmManager.Instance.getTimeEntry(LinkedFarmEntityInstance);
		}
	}

	/// <summary>
	/// Fixed price per remaining second for buying out the timer.
	/// </summary>
	public float CashPerSecond
	{
		get
		{
			return 0.2f;
		}
	}

	public Vector3 TimeBuyoutUIPosition()
	{
		return this.transform.position;
	}

	public SpritePath ThumbnailInformation()
	{
		return LinkedFarmEntityBase.ItemInfo.Thumbnail;
	}
	#endregion

	/// <summary>
	/// One hidden or shown model per state, kept sorted by the number after "state" in the object
	/// name.
	/// </summary>
	List<GameObject> ingameVisualList		= new List<GameObject>();
	/// <summary>
	/// Starts at int.MaxValue so IsInitialized reports false until createVisualsUnderRoot sets the
	/// real count and the callbacks bring it down to zero.
	/// </summary>
	int toCreateVisualQuantity				= int.MaxValue;
	/// <summary>
	/// Indexed by the integer value of FarmEntityTree.State; a slot stays null when the model had
	/// no Animation component or the tree was locked while loading.
	/// </summary>
	FarmAnimation[] selfAnimations			= new FarmAnimation[4];
	/// <summary>
	/// Handle of the running animation chain, so it can be stopped before a new one starts.
	/// </summary>
	Coroutine nextAnimationCoroutine		= null;
	/// <summary>
	/// Collect parameters cached in OnInitialize; harvest reads its drop table from here.
	/// </summary>
	ActionParameter actionParam				= null;

	public FarmEntityIngameTree() {}

	/// <summary>
	/// Destroys earlier visuals, then requests models 0 to 3. The mesh bundle and then the material
	/// bundle arrive in nested callbacks, which may finish in any order. Each finished callback
	/// decrements the counter, and the last one sets colliders and refreshes the visual.
	/// </summary>
	protected override void createVisualsUnderRoot()
	{
		foreach(GameObject destroyedVisual in ingameVisualList)
		{
			Util.SafetyDestroy(destroyedVisual);
		}
		ingameVisualList.Clear();
		var modelIndexesToBeVisualized = new List<int>(){0,1,2,3};
		toCreateVisualQuantity = modelIndexesToBeVisualized.Count;
		foreach(var createModelIndex in modelIndexesToBeVisualized)
		{
			var modelInfo = LinkedFarmEntityBase.ModelInfoStateList[createModelIndex].modelInfo;
			// Copied into a local so each callback writes its own animation slot.
			var animationIndex = createModelIndex;
			string meshLockKey = this.gameObject.name;
			AssetBundleManager.Instance.GetAssetBundle(modelInfo.MeshName,(AssetBundle modelAssetBundle)=>
			{
				var createdVisual = GameObject.Instantiate(modelAssetBundle.LoadAsset(modelInfo.MeshName,typeof(GameObject)) as GameObject) as GameObject;
				var matInfo = modelInfo.GetMaterialInfo(0);
				AssetBundleManager.Instance.GetAssetBundle(matInfo.AssetName,(AssetBundle materialAssetBundle)=>
				{
					Material material = materialAssetBundle.LoadAsset<Material>(matInfo.AssetName) as Material;
					material.PrepareMaterial(matInfo,true);
					if(createdVisual.GetComponentInChildren<MeshRenderer>()!=null)
					{
						createdVisual.GetComponentInChildren<MeshRenderer>().material = material;
					}
					else if(createdVisual.GetComponentInChildren<SkinnedMeshRenderer>()!=null)
					{
						createdVisual.GetComponentInChildren<SkinnedMeshRenderer>().material = material;
					}

					// Clips are registered only while the tree is unlocked; a locked tree gets no
					// animations until the visuals are rebuilt.
					if(isUnlocked())
					{
					var legacyAnimation = createdVisual.GetComponent<Animation>();
					if(legacyAnimation!=null)
					{
						foreach(var animationAssetName in modelAssetBundle.GetAllAssetNames())
						{
							if(animationAssetName.Contains("@"))
							{
								string[] splittedString = animationAssetName.Split('/');
								string animationClipName = splittedString[splittedString.Length-1];
								animationClipName = animationClipName.Split('.')[0];
								string animationFunctionName = (animationClipName.Split('@'))[1];
								AnimationClip animationClip = modelAssetBundle.LoadAsset<AnimationClip>(animationClipName);
								animationClip.legacy = true;
								legacyAnimation.AddClip(animationClip,animationFunctionName);
							}
						}
						legacyAnimation.playAutomatically = false;
						selfAnimations[animationIndex] = new FarmAnimation(legacyAnimation);
					}
					}
					Transform visualTransform = createdVisual.transform;
					// Every visual starts inactive; refreshVisual activates the one for the
					// current state.
					createdVisual.SetActive(false);
					visualTransform.parent = this.VisualRoot.transform;
					visualTransform.localPosition	= Vector3.zero;
					visualTransform.localEulerAngles = Vector3.zero;
					visualTransform.localScale		= Vector3.one;
					this.ingameVisualList.Add(createdVisual);
					//Keep it in order like :state0,state1,state2...
					this.ingameVisualList.Sort
					(
					  (GameObject go1,GameObject go2)=>
						{
							// For a name such as "tree_state2(Clone)", splitting on "state" gives
							// "2(Clone)", and the regex pulls out 2 as the sort key. A name
							// without "state" or digits throws here.
							var x = go1.name.Split(new string[] { "state" }, System.StringSplitOptions.None)[1];
							var y = go2.name.Split(new string[] { "state" }, System.StringSplitOptions.None)[1];
							return int.Parse(Regex.Match(x, @"\d+").Value).CompareTo(int.Parse(Regex.Match(y, @"\d+").Value));
						}
					);
					toCreateVisualQuantity--;
					if(toCreateVisualQuantity==0)
					{
						setClickableArea();
						refreshVisual();
					}
					// Releases the lock taken under meshLockKey when the mesh bundle was
					// requested, after the mesh has been used.
					AssetBundleManager.Instance.ReleaseUnloadLock(modelInfo.MeshName,meshLockKey);
				},null);
			},meshLockKey);
		}
	}

	/// <summary>
	/// Waits the given seconds, plays an animation for the current state, then restarts itself with
	/// that clip's length as the delay. A 2.5 second clip means the next pick happens 2.5 seconds
	/// later. It stops for good if there is no player instance or the state has no animation.
	/// </summary>
	private IEnumerator nextAnimationIn(float seconds)
	{
		if(this.LinkedPlayerFarmEntityInstance==null)
		{
			yield break;
		}
		if(selfAnimations[(int)getState()]==null)
		{
			yield break;
		}
		yield return new WaitForSeconds(seconds);
		var chosenAnimationClipSeconds = selfAnimations[(int)getState()].playStateAnimation(getIngameState());
		this.nextAnimationCoroutine = StartCoroutine(nextAnimationIn(chosenAnimationClipSeconds));
	}

	/// <summary>
	/// Maps tree states to the shared animation state: Default, Watered and ReadyToHarvest all play
	/// Idle, and Locked or anything else gives None.
	/// </summary>
	FarmEntityIngameBase.State getIngameState()
	{
		FarmEntityTree.State state = getState();
		if(state==FarmEntityTree.State.Default || state==FarmEntityTree.State.ReadyToHarvest || state==FarmEntityTree.State.Watered)
		{
			return FarmEntityIngameBase.State.Idle;
		}
		return FarmEntityIngameBase.State.None;
	}

	public bool IsInitialized()
	{
		return toCreateVisualQuantity==0;
	}

	protected override void OnInitialize()
	{
		actionParam = LinkedFarmEntityProducer.CollectProducerActionParameter;
	}

	/// <summary>
	/// Uses the prepared "clickable_slots" colliders when AddColidersToSlots succeeds, otherwise
	/// puts colliders on the loaded meshes.
	/// </summary>
	protected override void setClickableArea()
	{
		if(Util.AddColidersToSlots(VisualRoot,"clickable_slots")==false)
		{
			Util.PutCollidersOnModels<SkinnedMeshRenderer>(this.VisualRoot.transform);
			Util.PutCollidersOnModels<MeshFilter>(this.VisualRoot.transform);
		}
	}

	protected override void OnUnlock()
	{
		Debug.LogError(this.LinkedPlayerFarmEntityInstance.farmEntityInstanceName+": Unlocked && Updated self in-game TREE");
	}

	#region Visual animation decider of tree
	/// <summary>
	/// Refreshs the visual of tree depending on it's corresponding state
	/// </summary>
	public void refreshVisual()
	{
		//Check if all visuals are created
		if(IsInitialized()==false)
		{
			return;
		}
		// All visuals are hidden first, so exactly one remains active after the branch below.
		foreach(var ingameVisual in ingameVisualList)
		{
			if(ingameVisual.activeSelf)
			{
				ingameVisual.SetActive(false);
			}
		}
		var state = getState();
		if(state==FarmEntityTree.State.Locked)
		{
			// Each index relies on the enum's integer value matching the stateN number in the
			// model name, which the sort keeps in order.
			ingameVisualList[(int)FarmEntityTree.State.Locked].SetActive(true);
		}
		else if(state==FarmEntityTree.State.Default)
		{
			ingameVisualList[(int)FarmEntityTree.State.Default].SetActive(true);
		}
		else if(state==FarmEntityTree.State.Watered)
		{
			ingameVisualList[(int)FarmEntityTree.State.Watered].SetActive(true);
		}
		else if(state==FarmEntityTree.State.ReadyToHarvest)
		{
			ingameVisualList[(int)FarmEntityTree.State.ReadyToHarvest].SetActive(true);
		}
		else
		{
			LogManager.Instance.logError("Unknown tree state"
                            ,FluxCore.LogPriority.HIGH);
                            // An unknown state returns before refreshAnimations, so no animation
                            // chain is restarted.
                            return;
		}
		refreshAnimations();
	}

	void refreshAnimations()
	{
		// Stops every clip and any pending chain first, so only one nextAnimationIn loop runs at a
		// time.
		foreach(var selfAnim in selfAnimations)
		{
			if(selfAnim!=null)
			{
				selfAnim.stopPlayingAnimation();
			}
		}
		if(nextAnimationCoroutine!=null)
		{
			StopCoroutine(nextAnimationCoroutine);
			nextAnimationCoroutine = null;
		}
		nextAnimationCoroutine = StartCoroutine(nextAnimationIn(0.0f));
	}

	/// <summary>
	/// ReadyToHarvest is not stored. It is a "Watered" instance whose time entry no longer exists.
	/// Any other stored string is logged, written back as "Default", and treated as Default.
	/// </summary>
	public FarmEntityTree.State getState()
	{
		if(!this.isUnlocked())
		{
			return FarmEntityTree.State.Locked;
		}
		if(this.LinkedPlayerFarmEntityInstance.state==FarmEntityTree.State.Default.ToString())
		{
			return FarmEntityTree.State.Default;
		}
		else if(this.LinkedPlayerFarmEntityInstance.state==FarmEntityTree.State.Watered.ToString())
		{
			if(FarmManager.Instance.doesTimeEntryExists(LinkedFarmEntityInstance))
			{
				return FarmEntityTree.State.Watered;
			}
			else
			{
				return FarmEntityTree.State.ReadyToHarvest;
			}
		}
LogManager.Instance.logError("Unstable tree state", FluxCore.LogPriority.HIGH);
        LinkedPlayerFarmEntityInstance.state = FarmEntityTree.State.Default.ToString();
        return FarmEntityTree.State.Default;
    }
    #endregion

    /// <summary>
    /// Other producers finishing also reach this method, so only the one tied to this tree triggers
    /// a refresh.
    /// </summary>
    public override void OnFarmProducerFinished(PlayerFarmEntityInstance pfei)
	{
		if(pfei == this.LinkedPlayerFarmEntityInstance)
		{
			refreshVisual();
		}
	}

	#region User interactions

	public void OnDown ()
	{
        FarmUserControl.Instance.processStateInput(FarmStateInput.Create(FarmStateIntent.DefaultState, this));
	}

	public void OnUp ()
	{
	}

	public void OnClick()
	{
		FarmEntityTree.State state = getState();
		if(state == FarmEntityTree.State.Locked)
		{
			// A locked tree shows a bubble that follows its transform and shows the FLOWER skill
			// level needed to unlock it.
			var infoBubble = NGUITools.AddChild(Util.FindAnchor(UIAnchor.Side.Center).gameObject,Resources.Load<GameObject>("Prefabs/Menu/InformationBubble")).GetComponent<OneLineInfoBubble>();
			infoBubble.PointTo(Vector3.zero,OneLineInfoBubble.InfoBubbleDirection.Down);
			UIFollowTarget infoFollower = infoBubble.gameObject.AddComponent<UIFollowTarget>();
			infoFollower.target = this.transform;
			infoFollower.followOffset = Vector2.up*-0.05f;
			infoFollower.repositionSelfToTarget();
			LocalizedLabelUI infoLabel = infoBubble.information.gameObject.GetComponent<LocalizedLabelUI>();
			infoLabel.SetLocalizationTextKey("ui.menu.farm.tree.unlocklevelinformation", "requiredlevel",LinkedFarmEntityInstance.GetRequiredSkill(SkillType.FLOWER).ToString());
		}
		else if(state == FarmEntityTree.State.Default)
		{
			// Requirements are checked once to decide whether to queue the command. The first
			// lambda checks them again when it is evaluated and returns whether both are met. The
			// second lambda waters the tree.
			if(LinkedFarmEntityProducer.SetProducerActionParameter.CheckNeedRequirements() && LinkedFarmEntityProducer.SetProducerActionParameter.CheckEnergyRequirement())
			{
				FarmPlayerController.Instance.DoFarmCommand(new FarmCommand(this.transform.position,FarmCommand.CreateFarmCallback(()=>{
					bool needsFulfilled = LinkedFarmEntityProducer.SetProducerActionParameter.CheckNeedRequirements();
					bool energyFulfilled = LinkedFarmEntityProducer.SetProducerActionParameter.CheckEnergyRequirement();
					if(energyFulfilled==false)
					{
						ConfirmationPopUp.CreateNotEnoughEnergyPopUp();
					}
					return needsFulfilled && energyFulfilled;
				},()=>
				{
					// The animation slot comes from parsing the stored state string, so for a
					// Default tree this is the Default animation; its chain is stopped before
					// watering starts the timer.
					FarmAnimation anim = selfAnimations[(int)Util.ParseEnum<FarmEntityTree.State>(LinkedPlayerFarmEntityInstance.state)];
					if(anim!=null)
					{
						anim.stopPlayingAnimation();
						if(nextAnimationCoroutine!=null)
						{
							StopCoroutine(nextAnimationCoroutine);
							nextAnimationCoroutine = null;
						}
					}
					LinkedFarmEntityProducer.SetProducerActionParameter.AffectEnergy(0,0);
					LinkedFarmEntityProducer.SetProducerActionParameter.AffectNeeds(false,0,0);
					FarmManager.Instance.waterTree(this);
				}),gameObject,0.0f));
				gameObject.GetComponent<Animation>().Play();
			}
			else
			{
				if(LinkedFarmEntityProducer.SetProducerActionParameter.CheckEnergyRequirement()==false)
				{
					ConfirmationPopUp.CreateNotEnoughEnergyPopUp();
				}
				Debug.LogError("Need requirements arent met for set");
			}
		}
		else if(state == FarmEntityTree.State.Watered)
		{
			// While the timer runs, tapping opens the time buyout for this tree instead of acting
			// on it.
			FarmTimeBuyoutControl.Instance.showBuyout(this);
		}
		else if(state == FarmEntityTree.State.ReadyToHarvest)
		{
			// Harvest uses the collect parameters and follows the same check-twice pattern as
			// watering.
			if(LinkedFarmEntityProducer.CollectProducerActionParameter.CheckNeedRequirements() && LinkedFarmEntityProducer.CollectProducerActionParameter.CheckEnergyRequirement())
			{
				FarmPlayerController.Instance.DoFarmCommand(new FarmCommand(this.transform.position,FarmCommand.CreateFarmCallback(()=>{
					bool needsFulfilled = LinkedFarmEntityProducer.CollectProducerActionParameter.CheckNeedRequirements();
					bool energyFulfilled = LinkedFarmEntityProducer.CollectProducerActionParameter.CheckEnergyRequirement();
					if(energyFulfilled==false)
					{
						ConfirmationPopUp.CreateNotEnoughEnergyPopUp();
					}
					return needsFulfilled && energyFulfilled;
				},()=>
				{
					LinkedFarmEntityProducer.CollectProducerActionParameter.AffectNeeds(false, 0, 0);
					LinkedFarmEntityProducer.CollectProducerActionParameter.AffectEnergy(0,0);
					//Drop
					foreach(var drop in actionParam.DropItems.GetLuckyDrops(1))
					{
						// Each drop is thrown upward with a random sideways tilt between -0.2 and
						// 0.2, and the direction is normalized and scaled to 180.
						UIDropFactory.ThrowDrop(drop,0,0,transform.position,new Vector3(Random.Range(-0.2f,0.2f),1.0f,-0.3f).normalized*180.0f,Vector2.one*240.0f);
					}
					this.ThrowCosmeticDrops(1);
					this.ThrowRewards();
					// After collection the producer state changes, and refreshVisual then shows
					// whichever visual getState now reports.
					FarmManager.Instance.producerCollected(LinkedFarmEntityInstance);
					refreshVisual();
				}),gameObject,0.0f));
				gameObject.GetComponent<Animation>().Play();
			}
			else
			{
				if(LinkedFarmEntityProducer.CollectProducerActionParameter.CheckEnergyRequirement()==false)
				{
					ConfirmationPopUp.CreateNotEnoughEnergyPopUp();
				}
				Debug.LogError("Need requirements arent met for collect");
			}
		}
		else
		{
			LogManager.Instance.logError("Unknown tree state", FluxCore.LogPriority.HIGH);
			return;
		}
	}

	/// <summary>
	/// Below the click threshold nothing happens. Past it, the camera slides and user input returns
	/// to the default state.
	/// </summary>
	public void OnDrag (UnityEngine.Touch touch, bool exceedClickTreshold)
	{
		if (exceedClickTreshold) {
			Camera.main.GetComponent<CameraScrollController> ().SlideCamera (touch, false, 0f);
			FarmUserControl.Instance.processStateInput(FarmStateInput.Create(FarmStateIntent.DefaultState, this));
		}
	}

	public void OnHold ()
	{
	}

	public void OnTimeBuyoutAction()
	{
	}
	#endregion
}
