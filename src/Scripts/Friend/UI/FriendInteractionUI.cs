/*
 * Runs the bottom panel that lists a friend's interactions and the top info panel about that
 * friend. The friend controller creates it and fills Data. Start builds the grid, info panel and
 * close button hook, loads one pooled button per available interaction and opens the panel. A
 * clicked interaction checks energy and needs, chooses where the player should stand, writes the
 * animation, target and interaction id into the player's CharacterFSM and sends
 * InteractWithFriend. Relation changes reload the buttons after a delay.
 */
using System.Collections.Generic;
using UnityEngine;
using FluxCore;
using System;

public class FriendInteractionUI : SubscriberBase , IRelationSubscriber
{
	#region Members

	public UIButton PanelCloser;

	[SerializeField]
	private UIGrid actionGrid;

	[SerializeField]
	private float maxGridSize = 5.5f;

	private UITweener friendInfoTween;

	private FriendInteractionController interactionController;

	private PlayMakerFSM playerFsm;

	private UIPanel selfPanel;

	/// <summary>
	/// UIs passed to the UI manager when this panel opens or closes.
	/// </summary>
	private readonly List<UITypes> affectedUIList = new List<UITypes>() {
		UITypes.Inventory,
		UITypes.ExperinceMenu
	};

	private readonly List<GameObject> createdButtons = new List<GameObject>();
	#endregion

	#region Members for FriendData

	public FriendData Data;

	#endregion

	#region Public Methods

	[ContextMenu("ClosePanel")]
	public void CloseUI()
	{
		GetComponent<UITweener>().PlayReverse();
		friendInfoTween.PlayReverse();
		// The true flag is the reverse of OpenUI's false, so the affected UIs come back.
		ManagerBase<UIManager>.Instance.ActivateUI(gameObject, null, true,affectedUIList);
		ActivatePanelCloser(false);
	}

	public void InteractionButtonClicked(Interaction interaction)
	{
		ManagerBase<CharacterManager>.Instance.character.GetComponent<PlayerController>().HideAllBubbles();
		if (interaction == null || !interaction.ActionParameter.CheckEnergyRequirement())
		{
			CloseUI();
			return;
		}
		if (!interaction.ActionParameter.CheckNeedRequirements())
		{
			ManagerBase<CharacterManager>.Instance.character.GetComponent<PlayerController>().CriticalNeedAnimation();
			CloseUI();
			return;
		}

		AnimationInfo friendAnim = interaction.GetAnimationForType(AnimationType.FriendCharacter);
		AnimationInfo mainAnim = interaction.GetAnimationForType(AnimationType.MainCharacter);

		// When either animation is missing, the click is ignored and the panel stays open.
		if (friendAnim == null || mainAnim == null)
		{
			return;
		}

		// By default the player stands 2 units left of the friend.
		Vector3 targetPosition = new Vector3(Data.FriendCharacter.transform.position.x-2,Data.FriendCharacter.transform.position.y, Data.FriendCharacter.transform.position.z);
		LocatorController friendCharLocator = Data.FriendCharacter.GetComponent<LocatorController>();
		if (friendCharLocator != null)
		{
			// A locator named after the main animation wins, then the default locator; for a main
			// animation "Hug" the name tried first is "locator_hug".
			string mainCharLocatorName = "locator_" + mainAnim.Name.ToLowerInvariant();
			if (!friendCharLocator.HasLocator(mainCharLocatorName) && friendCharLocator.HasLocator("locator_fr_main_default"))
			{
				mainCharLocatorName = "locator_fr_main_default";
			}
			if (friendCharLocator.HasLocator(mainCharLocatorName))
			{
				targetPosition = friendCharLocator.GetLocator(mainCharLocatorName).position;
			}
		}


		// These variables must be set before the event is sent, because the player's FSM reads
		// them when it handles InteractWithFriend. The InteractionId is read again when the
		// friend's animation finishes.
		playerFsm.FsmVariables.GetFsmVector3("TouchPosition").Value = targetPosition;
		playerFsm.FsmVariables.GetFsmString("CharacterAnimation").Value = mainAnim.Name;
		playerFsm.FsmVariables.GetFsmGameObject("FriendGameObject").Value = Data.FriendCharacter;
		playerFsm.FsmVariables.GetFsmInt("InteractionId").Value = interaction.Id;
		playerFsm.SendEvent("InteractWithFriend");

		Data.FriendCharacter.GetPlayMakerFsm().FsmVariables.GetFsmString("FriendAnimation").Value = friendAnim.Name;
		CloseUI();
	}

	[ContextMenu("OpenPanel")]
	public void OpenUI()
	{
		ManagerBase<CharacterManager>.Instance.character.GetComponent<PlayerController>().HideAllBubbles();
		ManagerBase<UIManager>.Instance.ActivateUI(gameObject, null, false,affectedUIList);
		GetComponent<UITweener>().PlayForward();
		friendInfoTween.PlayForward();

		ActivatePanelCloser(true);

        // The tutorial is skipped for custom characters.
        if(!ManagerBase<CustomEvlevoManager>.Instance.IsCustomEvlevo(ManagerBase<VisitManager>.Instance.activeFriendId)) {
		    SingletonComponent<TutorialManager>.Instance.StartTutorial(TutorialType.FriendInteractionTutorial);
        }
	}

	#endregion

	#region Protected Methods

	protected override void OnDestroy()
	{
		base.OnDestroy();

		for (int i=0,totalCount=createdButtons.Count;i<totalCount;++i)
		{
			// Buttons go back to the object pool instead of being destroyed with this panel.
			createdButtons[i].PrepareForPool(true);
		}

		createdButtons.Clear();
		// The info panel is a separate object under the top anchor, so it is destroyed here
		// explicitly.
		Destroy(friendInfoTween.gameObject);
	}

	private void ActivatePanelCloser(bool activate)
	{
		if (PanelCloser != null)
		{
			BoxCollider checkCollider = PanelCloser.GetComponent<BoxCollider>();
			if (checkCollider != null)
			{
				checkCollider.enabled = activate;
			}
		}
	}

	private void LoadInteractions()
	{
		// Any earlier buttons are returned first, so a reload does not duplicate them.
		for (int i=0,totalCount=createdButtons.Count;i<totalCount;++i)
		{
			createdButtons[i].PrepareForPool(true);
		}

		createdButtons.Clear();

		GameObject prefab = Resources.Load<GameObject>("Prefabs/Menu/Friend/InteractionButton");

		List<Interaction> interactions = ManagerBase<VisitManager>.Instance.GetInteractionsForActiveFriend();
		foreach(Interaction tempIntercation in interactions)
		{
			// A missing prefab falls back to an empty child, which still gets the button component
			// below.
			GameObject spawned = prefab != null ? ObjectPool.SpawnUi(prefab,actionGrid.gameObject) : NGUITools.AddChild(actionGrid.gameObject);
			if (spawned != null)
			{
				createdButtons.Add(spawned);
				FriendInteractionActionButton action = NGUITools.AddMissingComponent<FriendInteractionActionButton>(spawned);
				action.interaction = tempIntercation;
				action.ResetInformation();
			}
		}

		// Width = min(maxGridSize, count) × cellWidth + soft clip. With cellWidth 100, softness 10
		// and maxGridSize 5.5: 3 interactions give 310; 8 give 560.
		selfPanel.SetRect(0,0, Mathf.Min(maxGridSize,interactions.Count) * actionGrid.cellWidth  + selfPanel.clipSoftness.x,selfPanel.height);
		actionGrid.Reposition();
		selfPanel.GetComponent<UIScrollView>().ResetPosition();
	}

	void Start()
	{
		// The panel cannot work without a friend, so an instance that was never given one removes
		// itself.
		if (Data == null)
		{
			Destroy(gameObject);
			return;
		}

		Init();
		if (actionGrid == null)
			actionGrid = NGUITools.AddChild(gameObject).AddComponent<UIGrid>();
		selfPanel = actionGrid.GetComponentInParent<UIPanel>();

		playerFsm = ManagerBase<CharacterManager>.Instance.character.GetPlayMakerFsm("CharacterFSM");

		Util.SetUiParent(gameObject, UIAnchor.Side.Bottom);
		GameObject log = Extensions.AddChild(UIAnchor.Side.Top,"Prefabs/Panels/FriendInfoPanel");
		friendInfoTween = log.GetComponent<UITweener>() ?? log.AddComponent<TweenPosition>();
		// The info panel starts hidden; OpenUI below plays it forward.
		friendInfoTween.PlayReverse();

		FriendInfoPanel infoPanel = NGUITools.AddMissingComponent<FriendInfoPanel>(log);
		infoPanel.Init(Data.FriendFluxId,Data.FriendCharacter);

		EventDelegate.Add(PanelCloser.onClick, CloseUI);

		if (interactionController == null)
		{
			interactionController = Data.FriendCharacter.GetComponent<FriendInteractionController>();
		}

		LoadInteractions();
		OpenUI();
	}

	#endregion

	#region ISubscriber

	public void CancelSubscription()
	{
		if (ManagerBase<VisitManager>.IsManagerActive())
		{
			ManagerBase<VisitManager>.Instance.RemoveDelegate(this);
		}
	}
	
	#endregion

	#region ISubscriberAcquaintance

	public void OnRelationChanged(string friendId, RelationLevel oldRelationLevel, RelationLevel newRelationLevel)
	{
		// Called by name after one second, so renaming LoadInteractions breaks the reload.
		Invoke("LoadInteractions",1f);
	}

	public void OnRelationProgressChanged(string friendId, RelationInfo relationProgress){}

	public void Subscribe()
	{
		if (ManagerBase<VisitManager>.IsManagerActive())
		{
			ManagerBase<VisitManager>.Instance.AddDelegate(this);
		}
	}

	#endregion

	public class FriendData
	{
		public GameObject FriendCharacter;
		public string FriendFluxId;
	}
}
