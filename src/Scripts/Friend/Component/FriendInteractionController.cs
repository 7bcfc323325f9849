/*
 * Makes a friend character react to taps and play interactions with the player. Start registers
 * this component as the input handler of the character's touchable parts; a tap that begins and
 * ends while the character is not locked opens or reopens the interaction panel and pans the
 * camera to the friend. LockNPC and ReleaseNPC switch that input off and on; the ID card popup
 * calls them through SendMessage. FriendInteraction plays the friend's side of an interaction, and
 * its finish callback applies costs, rewards, drops and task tracking. It uses the interaction id
 * that the panel wrote into the player's CharacterFSM.
 */
using System.Collections.Generic;
using FluxCore;

using UnityEngine;
using com.calnero.tracer;
public class FriendInteractionController : MonoBehaviour, ICharacterInputHandler
{
	#region Members

	/// <summary>
	/// Gates all touch handling; true from Start until LockNPC is called.
	/// </summary>
	private bool isReady;

	/// <summary>
	/// Set when a touch begins, so a touch that ends without having begun here does nothing.
	/// </summary>
	private bool isSelected;

	private CharacterConfigController configController;

	private DynamicAnimationController animController;

	private FriendInteractionUI interactionUI;

	private PlayMakerFSM friendFsm;

	public string FriendId;

	/// <summary>
	/// True while an interaction animation is playing; FriendInteractionFinished clears it.
	/// </summary>
	public bool IsInteractionModeActive;
	#endregion

	#region Public Methods

	public void FriendInteraction(string animName)
	{
		AnimationInfo friendAnim = ManagerBase<CharacterManager>.Instance.animInfoCollection.GetAnimationInfo(animName);
		if (friendAnim != null)
		{
			// Items the animation needs are switched on before it plays; FriendInteractionFinished
			// switches them all off again.
			StartCoroutine(configController.ActivateAnimatableItems(friendAnim.RequiredItemList, delegate {}));
		}

		IsInteractionModeActive = true;
		animController.PlayAnimation(animName, FriendInteractionFinished, true);
	}

    public void LockNPC()
    {
        isReady = false;
    }

    public void ReleaseNPC()
    {
        isReady = true;
    }

	public void TouchEnd(Touch touch)
	{
		if (isSelected)
		{
			isSelected = false;
			// When the player character is busy, the camera shows the player instead and no panel
			// opens.
			if (ManagerBase<CharacterManager>.Instance.IsCharacterBusy())
			{
				Camera.main.GetComponent<CameraScrollController>().TweenToPosition(ManagerBase<CharacterManager>.Instance.character.transform.position,CameraScrollController.ScreenPosition.Center);
				return;
			}
			if (interactionUI == null)
			{
				// The panel is built once and then reused. Data must be set here, before the
				// panel's Start runs, or the panel destroys itself. That Start also opens the
				// panel, so OpenUI is called only on later taps.
				GameObject fio = Extensions.AddChild(UIAnchor.Side.Bottom,"Prefabs/Panels/FriendInteractionUI");
				NGUITools.AddMissingComponent<UIPanel>(fio);
				NGUITools.AddMissingComponent<UIScrollView>(fio);
				NGUITools.AddMissingComponent<TweenPosition>(fio);
				interactionUI = NGUITools.AddMissingComponent<FriendInteractionUI>(fio);
				// PanelCloser must exist before the panel's Start, which hooks CloseUI to its
				// click.
				if (interactionUI.PanelCloser == null)
					interactionUI.PanelCloser = NGUITools.AddChild(fio).AddComponent<UIButton>();
				interactionUI.Data = new FriendInteractionUI.FriendData() { FriendCharacter = gameObject, FriendFluxId = FriendId };
			}
			else
			{
				interactionUI.OpenUI();
			}

            // The camera centers half a unit left of the friend.
            Camera.main.GetComponent<CameraScrollController>().TweenToPosition(new Vector3(transform.position.x - 0.5f, transform.position.y,transform.position.z),CameraScrollController.ScreenPosition.Center);
		}
	}

	#endregion

	#region Protected Methods

	void ActivateInputHandlers()
	{
		// Without the true flag, only parts that are active at Start receive this handler.
		foreach (CharacterPartInputReceiver touchable in gameObject.GetComponentsInChildren<CharacterPartInputReceiver>())
		{
			touchable.SetCharacterInputHandler(this);
		}
	}

	void FriendInteractionFinished()
	{
		IsInteractionModeActive = false;
		friendFsm.SendEvent ("InteractionFinished");
		configController.DeactivateAllAnimatableItems();

		// Reads the interaction id that the panel stored in the player's FSM before it sent
		// InteractWithFriend.
		int interactionId = ManagerBase<CharacterManager>.Instance.character.GetPlayMakerFsm("CharacterFSM").FsmVariables.GetFsmInt("InteractionId").Value;
		// The visit reward is requested before the lookup, so it still happens when no interaction
		// matches the id.
		ManagerBase<VisitManager>.Instance.VisitRewardRequested(gameObject);
		Interaction interaction = ManagerBase<VisitManager>.Instance.GetInteractionById(interactionId);
		if (interaction == null)
		{
			return;
		}
		interaction.ActionParameter.AffectEnergy(1205060, interactionId);
		interaction.ActionParameter.AffectNeeds(false);

		UIDropFactory.ThrowRewardAsGroup(interaction.ActionParameter.Rewards,1205060,interactionId,transform.position);
		List<Drop> drops = DropExtensions.GetLuckyDrops(interaction.ActionParameter.DropItems);
		foreach(Drop drop in drops)
		{
			// Each drop gets an upward launch with a random sideways part between -0.2 and 0.2,
			// scaled to length 180.
			UIDropFactory.ThrowDrop(drop,1205060,interactionId,transform.position,new Vector3(Random.Range(-0.2f,0.2f),1,-0.3f).normalized*180,Vector2.one*240);
		}

		RelationInfo friendInfo = ManagerBase<VisitManager>.Instance.GetFriendRelationInfo(ManagerBase<VisitManager>.Instance.activeFriendId);

		SingletonComponent<com.calnero.tracer.TaskTraceService>.Instance.DataInputForActiveTask (TaskTypes.DoInteraction, new string[] {"InteractionName",interactionId.ToString()});
		SingletonComponent<com.calnero.tracer.TaskTraceService>.Instance.DataInputForActiveTask (TaskTypes.DoInteractionWhem, new string[] {"InteractionName",interactionId.ToString(), "RelationType", friendInfo.RelationType.ToString()});
		SingletonComponent<com.calnero.tracer.TaskTraceService>.Instance.DataInputForActiveTask (TaskTypes.DoInteractionWhemFriendHas, new string[] {"InteractionName",interactionId.ToString(), "RelationType", friendInfo.RelationType.ToString(), "RelationLevel", friendInfo.RelationLevel.ToString() });

        // The friend-interaction request is sent only for real friends, not NPCs; the tracking and
        // logging around it run in both cases.
        bool isNpc = ManagerBase<CustomEvlevoManager>.Instance.npcCollection.IsNpc(ManagerBase<VisitManager>.Instance.activeFriendId);
        if (!isNpc) {
		    ManagerBase<VisitManager>.Instance.InteractWithFriend(interaction,ManagerBase<VisitManager>.Instance.activeFriendId,1205060,interactionId);
        }
		SingletonComponent<LogManager>.Instance.logAction(1205060,interactionId);
	}

	void Start()
	{
		isReady = true;
		animController = this.GetComponent<DynamicAnimationController>();
		friendFsm = gameObject.GetPlayMakerFsm();
		configController = gameObject.GetComponent<CharacterConfigController>();
		
		ActivateInputHandlers();
	}
	
	public void HandleCharacterInput(Touch touch,CharacterPartInputReceiver.PartType partType)
	{
		if (isReady)
		{
			// Touches in other phases, such as Moved, are ignored.
			if (touch.phase == TouchPhase.Began)
			{
				isSelected = true;
			}
			else if (touch.phase == TouchPhase.Ended ||touch.phase == TouchPhase.Canceled)
			{
				TouchEnd(touch);
				ManagerBase<TouchManager>.Instance.RemoveActiveGameObject(gameObject);
			}
		}
	}

	#endregion


}
