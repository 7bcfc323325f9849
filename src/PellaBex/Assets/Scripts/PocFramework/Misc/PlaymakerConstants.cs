/// <summary>
/// Holds the string keys that code uses to reach state machine templates, states, events, variables
/// and machine names by name. Every member is const, so the compiler embeds each value into the
/// code that reads it. Names are matched as exact text, so the case, spaces and spelling of each
/// value matter. Several state, event and variable constants share the same text, so the same
/// string can name different things depending on where it is used.
/// </summary>
public static class PlaymakerConstants {
  #region FSM Templates
  /// <summary>
  /// The prefix ends in a slash, so each template constant below is this folder plus a name. For
  /// example, FSM_TEMPLATE_NPC becomes "PMTemplates/NpcFSMTemplate". Joining two consts with +
  /// still gives a compile-time constant.
  /// </summary>
  public const string FSM_TEMPLATE_BASE                 = "PMTemplates/";
  public const string FSM_TEMPLATE_NPC                  = FSM_TEMPLATE_BASE + "NpcFSMTemplate";
  public const string FSM_TEMPLATE_CHARACTER_GESTURE    = FSM_TEMPLATE_BASE + "CharacterGestureFSMTemplate";
  public const string FSM_TEMPLATE_CHARACTER            = FSM_TEMPLATE_BASE + "CharacterFSMTemplate";
  public const string FSM_TEMPLATE_TOUCH_MANAGER        = FSM_TEMPLATE_BASE + "TouchManagerFSMTemplate";
  public const string FSM_TEMPLATE_FRIEND               = FSM_TEMPLATE_BASE + "FriendFSMTemplate";
  #endregion

  #region FSM States
  /// <summary>
  /// State names begin here. Several of them equal event names below, such as "CharacterBubble",
  /// "CharacterDrag" and "MoveToPosition", so the use decides whether the text is a state or an
  /// event.
  /// </summary>
  public const string FSM_STATE_CHARACTER_ANIMATE       = "CharacterAnimate";
  public const string FSM_STATE_CHARACTER_BUBBLE        = "CharacterBubble";
  public const string FSM_STATE_CHARACTER_DRAG          = "CharacterDrag";
  public const string FSM_STATE_GESTURE_BEGIN           = "GestureBegin";
  public const string FSM_STATE_HIDDEN                  = "Hidden";
  public const string FSM_STATE_IDLE                    = "Idle";
  public const string FSM_STATE_ITEM_INTERACTION        = "ItemInteraction";
  /// <summary>
  /// Same text as FSM_EVENT_ITEM_INTERACTION_EXIT, so the two constants are equal by value.
  /// </summary>
  public const string FSM_STATE_ITEM_INTERACTION_EXIT   = "ItemInteractionExit";
  public const string FSM_STATE_KNOCKEDOUT_FIRST        = "CharacterKnockedOutFirstPart";
  public const string FSM_STATE_KNOCKEDOUT_SECOND       = "CharacterKnockedOutSecondPart";
  public const string FSM_STATE_MOVE_TO_DECORATION      = "MoveToDecoration";
  public const string FSM_STATE_MOVE_TO_FRIEND          = "MoveToFriend";
  public const string FSM_STATE_MOVE_TO_POSITION        = "MoveToPosition";
  public const string FSM_STATE_ON_UI                   = "OnUi";
  /// <summary>
  /// Same text as FSM_EVENT_UIOPENED.
  /// </summary>
  public const string FSM_STATE_UI_OPENED               = "UiOpened";
  public const string FSM_STATE_CAMERA_MOVEMENT         = "CameraMovement";
  public const string FSM_STATE_TAPPED                  = "Tapped";
  public const string FSM_STATE_HOLD_WITH_TAP           = "HoldWithTap";

  /// <summary>
  /// Event names start here but still sit inside the FSM States region, so the region does not
  /// separate states from events.
  /// </summary>
  public const string FSM_EVENT_ANIMATION_CHEAT_STARTED = "AnimationCheatStarted";
  public const string FSM_EVENT_ADD_MENU                = "AddMenu";
  public const string FSM_EVENT_ANIMATION_CHEAT_FINISHED= "AnimationCheatFinished";
  /// <summary>
  /// Shares its value with FSM_VARIABLE_CHARACTER_ANIMATION, so an event and a variable use the
  /// same key.
  /// </summary>
  public const string FSM_EVENT_CHARACTER_ANIMATION     = "CharacterAnimation";
  public const string FSM_EVENT_CHARACTER_BUBBLE        = "CharacterBubble";
  public const string FSM_EVENT_CHARACTER_BUBBLE_FINISHED = "CharacterBubbleFinished";
  public const string FSM_EVENT_CHARACTER_DRAG          = "CharacterDrag";
  public const string FSM_EVENT_CHARACTER_HIT           = "CharacterHit";
  public const string FSM_EVENT_CHARACTER_READY         = "CharacterReady";
  public const string FSM_EVENT_CHARACTER_TICKLE        = "CharacterTickle";
  public const string FSM_EVENT_DECORATION_ANIMATION_FINISHED = "DecorationAnimationFinished";
  public const string FSM_EVENT_DESTROY_NPC             = "DestroyNPC";
  public const string FSM_EVENT_DRAG                    = "Drag";
  public const string FSM_EVENT_DRAGGING_FINISHED       = "DraggingFinished";
  public const string FSM_EVENT_ENOUGH_ENERGY           = "EnoughEnergy";
  /// <summary>
  /// Unlike every other value here, this one is all capitals, so keep the case as written when
  /// sending or matching it.
  /// </summary>
  public const string FSM_EVENT_FINISHED                = "FINISHED";
  public const string FSM_EVENT_GESTURE                 = "Gesture";
  public const string FSM_EVENT_GESTURE_ANIMATION_END   = "GestureAnimationEnd";
  public const string FSM_EVENT_HIDE                    = "Hide";
  public const string FSM_EVENT_INTERACT_WITH_DECORATION= "InteractWithDecoration";
  public const string FSM_EVENT_INTERACT_WITH_FRIEND    = "InteractWithFriend";
  public const string FSM_EVENT_INTERACT_WITH_EVLEVO    = "InteractWithEvlevo";
  public const string FSM_EVENT_INTERACTION_FINISHED    = "InteractionFinished";
  /// <summary>
  /// The value is spelled as written. Editing it changes the event name that is sent, so any
  /// receiver must be changed to the same text.
  /// </summary>
  public const string FSM_EVENT_INTERUPT                = "Interupt";
  public const string FSM_EVENT_ITEM_INTERACTION_CANCELED = "ItemInteractionCanceled";
  public const string FSM_EVENT_ITEM_INTERACTION_EXIT   = "ItemInteractionExit";
  public const string FSM_EVENT_ITEM_INTERACTION_FINISHED = "ItemInteractionFinished";
  public const string FSM_EVENT_ITEM_INTERACTION_STARTED= "ItemInteractionStarted";
  public const string FSM_EVENT_KNOCKOUT                = "KnockOut";
  public const string FSM_EVENT_MOVE_TO_POSITION        = "MoveToPosition";
  public const string FSM_EVENT_MOVE_TO_TARGET          = "MoveToTarget";
  public const string FSM_EVENT_NOT_ENOUGH_ENERGY       = "NotEnoughEnergy";
  public const string FSM_EVENT_NPC_CLICKED             = "NPCClicked";
  public const string FSM_EVENT_PLAYER_TAKENBY_UI       = "PlayerTakenByUi";
  public const string FSM_EVENT_RELEASE_NPC             = "ReleaseNPC";
  public const string FSM_EVENT_RETURN_TO_IDLE          = "ReturnToIdle";
  public const string FSM_EVENT_SCENE_CHANGED           = "SceneChanged";
  public const string FSM_EVENT_SHOW                    = "Show";
  public const string FSM_EVENT_TELEPORT_NEAR_CAMERA    = "TeleportNearCamera";
  public const string FSM_EVENT_TOUCH_BEGIN             = "TouchBegin";
  public const string FSM_EVENT_TOUCH_END               = "TouchEnd";
  public const string FSM_EVENT_TOUCHED                 = "Touched";
  public const string FSM_EVENT_TOUCHED_OVER_GUI        = "TouchOverGUI";
  public const string FSM_EVENT_TRIGGER_RECEIVER        = "TriggerReceiver";
  public const string FSM_EVENT_UICLOSED                = "UiClosed";
  public const string FSM_EVENT_UIOPENED                = "UiOpened";
  /// <summary>
  /// These four values, through "Tween Completed", contain a space, unlike the other event names,
  /// and must be matched with the space included.
  /// </summary>
  public const string FSM_EVENT_MOUSE_DOWN              = "Mouse Down";
  public const string FSM_EVENT_MOUSE_UP                = "Mouse Up";
  public const string FSM_EVENT_REWARD_CLICKED          = "Reward Clicked";
  public const string FSM_EVENT_TWEEN_COMPLETED         = "Tween Completed";
  public const string FSM_EVENT_HORIZONTAL_TOUCH_SLIDE  = "HorizontalTouchSlide";
  public const string FSM_EVENT_VERTICAL_TOUCH_SLIDE    = "VerticalTouchSlide";


  // FSM Variables
  public const string FSM_VARIABLE_INTERACTION_ID       = "InteractionId";
  public const string FSM_VARIABLE_CHARACTER_ANIMATION  = "CharacterAnimation";
  public const string FSM_VARIABLE_FRIEND_ANIMATION     = "FriendAnimation";
  public const string FSM_VARIABLE_DECORATION_ANIMATION = "DecorationAnimation";
  public const string FSM_VARIABLE_TOUCH_POSITION       = "TouchPosition";
  public const string FSM_VARIABLE_FRIEND_GAMEOBJECT    = "FriendGameObject";
  /// <summary>
  /// This differs from FSM_VARIABLE_TOUCH_POSITION_DELTA below: "TouchDeltaPosition" versus
  /// "TouchPositionDelta". They are two separate keys, not aliases.
  /// </summary>
  public const string FSM_VARIABLE_TOUCH_DELTA_POSITION = "TouchDeltaPosition";
  public const string FSM_VARIABLE_DECORATION_ITEM_INTERACTED = "DecorationItemInteracted";
  public const string FSM_VARIABLE_DECORATION_ITEM_MOVING = "DecorationItemMoving";
  public const string FSM_VARIABLE_DECORATION_ITEM_SELECTED = "DecorationItemSelected";
  public const string FSM_VARIABLE_EVLEVO_HIT_COUNT     = "EvlevoHitCount";
  public const string FSM_VARIABLE_ACTIVE_ACTION_ID     = "ActiveActionId";
  public const string FSM_VARIABLE_TOUCH_POSITION_DELTA = "TouchPositionDelta";
  public const string FSM_VARIABLE_TOUCH_POSITION_ABSOLUTE_DELTA = "TouchPositionAbsoluteDelta";
  public const string FSM_VARIABLE_IS_TOUCH_DIRECTION_INITIAL_ASSIGNED = "IsTouchDirectionInitialAssigned";
  /// <summary>
  /// The key keeps the spelling "Treshold". The text must stay exactly as written to reach the
  /// variable of that name.
  /// </summary>
  public const string FSM_VARIABLE_TOUCH_DIRECTION_INITIAL_ASSIGN_TRESHOLD = "TouchDirectionInitialAssignTreshold";
  public const string FSM_VARIABLE_TOUCH_DIRECTION_INITIAL = "TouchDirectionInitial";
  public const string FSM_VARIABLE_TOUCH_START_POSITION = "TouchStartPosition";
  public const string FSM_VARIABLE_IS_INTERACTION_COMPLETED = "IsInteractionCompleted";

  /// <summary>
  /// These are machine names, not template paths, so they carry no "PMTemplates/" prefix. For
  /// example, "CharacterGestureFSM" differs from the template name "CharacterGestureFSMTemplate".
  /// </summary>
  public const string FSM_NAME_CHARACTER_CONTROL        = "CharacterFSM";
  public const string FSM_NAME_CHARACTER_GESTURE        = "CharacterGestureFSM";
  #endregion
}
