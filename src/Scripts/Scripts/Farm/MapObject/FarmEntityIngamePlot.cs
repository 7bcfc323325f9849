/*
 * Handles one plot on the farm map. On initialize it links the plot instance, builds its visuals,
 * positions and names itself, and then spawns a seed child if the player's saved state names a
 * Seed entity. Visuals load from asset bundles in two steps, first the model bundle and then its
 * material, and only after both are in place are the clickable colliders, the unwalkable collider
 * and an AStarGraphUpdate added. Press and click events go to the child seed when one exists.
 * Otherwise an unlocked empty plot toggles its place in the command chain or opens seed selection,
 * and a locked plot shows a bubble with the required farm level.
 */
using UnityEngine;
using System.IO;
using com.calnero.xml;
using FluxCore.Adaptors;
using System;
using FluxCore;

/// <summary>
/// Farm entity ingame plot. Level locked until unlocked. Contains clickable area and collider for plot. When unlocked and a seed is planted, the seed in-game is created under the plot.
/// </summary>
public sealed class FarmEntityIngamePlot : FarmEntityIngameBase, IUserIntractable
{
	/// <summary>
	/// Searches the child hierarchy on every access instead of caching, so the result always
	/// matches the current children.
	/// </summary>
	public FarmEntityIngameSeed SeedOnSelf {
		get {
			return GetComponentInChildren<FarmEntityIngameSeed> ();
		}
	}
	public bool HasSeedOnSelf {
		get {
			return SeedOnSelf != null;
		}
	}

	/// <summary>
	/// seedCheck runs last because the seed it spawns reads this plot's linked instance, which must
	/// already be set.
	/// </summary>
	public override void initialize (FarmEntityInstance farmEntityInstance)
	{
		LinkedFarmEntityInstance = farmEntityInstance;
		visualCreationSequence ();
		setTransform ();
		setName ();
		OnInitialize ();
		seedCheck ();
	}

	public void seedCheck()
	{
		// A state of "-1" marks an empty plot. Any other state is looked up as a farm entity id,
		// and a seed is spawned only if that id resolves to a Seed entity.
		if (isUnlocked () && LinkedPlayerFarmEntityInstance.state != "-1" &&
		    ManagerBase<FarmManager>.Instance.getFarmEntityBase (LinkedPlayerFarmEntityInstance.state) != null &&
		    ManagerBase<FarmManager>.Instance.getFarmEntityBase (LinkedPlayerFarmEntityInstance.state).EntityType == FarmEntityType.Seed) {
			GameObject gameObject = FarmSceneLoader.Instance.getFarmEntityIngameTemplate ();
			// The template is parented before initialize so the seed's GetComponentInParent lookup
			// and this plot's HasSeedOnSelf can find each other.
			gameObject.transform.parent = transform;
			FarmEntityIngameBase ingame = ManagerBase<FarmManager>.Instance.getFarmEntityBase (LinkedPlayerFarmEntityInstance.state).addIngameScript (gameObject);
			// The plot passes its own instance rather than a seed instance, because the seed's
			// initialize rejects anything that is not a Plot.
			ingame.initialize (LinkedFarmEntityInstance);
		}
	}
	protected override void createVisualsUnderRoot ()
	{
		// The model slot is chosen once at build time from the lock state.
		int modelIndex = (isUnlocked () ? FarmEntityPlot.UNLOCKED_MODELINFO_INDEX : FarmEntityPlot.LOCKED_MODELINFO_INDEX);
		ModelInfo modelInfo = LinkedFarmEntityBase.ModelInfoStateList [modelIndex].modelInfo;

		// The material bundle is requested only inside the model callback. Parenting under
		// VisualRoot happens before setClickableArea because that method searches VisualRoot for
		// the models.
		SingletonComponent<AssetBundleManager>.Instance.GetAssetBundle (modelInfo.MeshName, (AssetBundle modelAssetBundle) => {
			GameObject createdVisual = UnityEngine.Object.Instantiate (modelAssetBundle.LoadAsset (modelInfo.MeshName, typeof(GameObject)) as GameObject);
			MaterialInfo matInfo = modelInfo.GetMaterialInfo (0);
			SingletonComponent<AssetBundleManager>.Instance.GetAssetBundle (matInfo.AssetName, (AssetBundle materialAssetBundle) => {
				Material material = materialAssetBundle.LoadAsset<Material> (matInfo.AssetName);
				material.PrepareMaterial (matInfo);
				createdVisual.GetComponentInChildren<MeshRenderer> ().material = material;
				
				Transform visualTransform = createdVisual.transform;
				visualTransform.parent = VisualRoot.transform;
				visualTransform.localPosition = Vector3.zero;
				visualTransform.localEulerAngles = Vector3.zero;
				setClickableArea ();
				SetUnwalkableCollider ();
				visualTransform.gameObject.AddComponent<AStarGraphUpdate> ();
			});
		});
	}
	protected override void setClickableArea ()
	{
		// Colliders on named "clickable_slots" are preferred. Per-mesh colliders are used only
		// when AddColidersToSlots returns false.
		if (!Util.AddColidersToSlots (VisualRoot, "clickable_slots")) {
			Util.PutCollidersOnModels<MeshFilter> (VisualRoot.transform);
		}
	}
	protected override void OnUnlock ()
	{
		Debug.LogError (LinkedPlayerFarmEntityInstance.farmEntityInstanceName + ": Unlocked && Updated self in-game");
	}

	#region IUserIntractable implementation
	public void OnDown ()
	{
		if (HasSeedOnSelf) {
			SeedOnSelf.OnDown ();
		}
	}
	public void OnUp ()
	{
	}
	public void OnClick ()
	{
		if (isUnlocked ()) {
			if (HasSeedOnSelf) {
				SeedOnSelf.OnClick ();
			} else {
				// Tapping an empty plot that is already queued removes it from the chain, so a
				// repeated tap works as a toggle.
				if (FarmPlayerController.Instance.DoesGameObjectExistsInChain (gameObject)) {
					FarmPlayerController.Instance.UnqueueFromCommandChain (gameObject);
				} else {
					Camera.main.GetComponent<CameraScrollController> ().TweenToPosition (transform.position, CameraScrollController.ScreenPosition.Center);
					FarmUserControl.Instance.processStateInput (FarmStateInput.Create (FarmStateIntent.SeedSelection, this));
				}
			}
		} else {
			FarmUserControl.Instance.processStateInput (FarmStateInput.Create (FarmStateIntent.DefaultState, this));
			GameObject goBubble = UnityEngine.Resources.Load<GameObject> ("Prefabs/Menu/InformationBubble");
			// If the bubble prefab cannot be loaded, the state has already been reset and no
			// bubble is shown.
			if (goBubble == null) {
				return;
			}
			GameObject go = Util.FindAnchor (UIAnchor.Side.Center).gameObject;
			go = NGUITools.AddChild (go, goBubble);
			OneLineInfoBubble bubble = go.GetComponent<OneLineInfoBubble> ();
			bubble.PointTo (Vector3.zero, OneLineInfoBubble.InfoBubbleDirection.Down);
			UIFollowTarget targetFollow = bubble.gameObject.AddComponent<UIFollowTarget> ();
			targetFollow.target = transform;
			targetFollow.followOffset = Vector2.up * -0.05f;
			targetFollow.repositionSelfToTarget ();
			LocalizedLabelUI localized = bubble.information.gameObject.GetComponent<LocalizedLabelUI> ();
			// The plot's required Farm skill value is inserted into the localized text as
			// "requiredlevel".
			localized.SetLocalizationTextKey("ui.menu.farm.plot.unlocklevelinformation"
			                                 , "requiredlevel", LinkedFarmEntityInstance.GetRequiredSkill (SkillType.Farm).ToString());
		}
    }
	public void OnDrag (Touch touch, bool exceedClickTreshold)
	{
		// Drags shorter than the click threshold are ignored, so a short touch is still handled as
		// a click.
		if (exceedClickTreshold) {
			Camera.main.GetComponent<CameraScrollController> ().SlideCamera (touch, false);
			FarmUserControl.Instance.processStateInput (FarmStateInput.Create (FarmStateIntent.DefaultState, this));
		}
	}
	public void OnHold ()
	{
	}
	#endregion
}
