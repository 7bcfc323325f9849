/*
 * Controls a character that walks along a fixed line on a floor: it reacts to touch gestures,
 * changes in need level and camera moves, and reaches targets by steering an RVO agent every
 * frame. A walk runs MoveToPosition, then MoveRoutine, then the PlayerPositionUpdater coroutine,
 * and ends in FinishPositionUpdater, which hides the target circle, sends CharacterReady and turns
 * the character toward the camera's depth. Most decisions go through the PlayMaker FSM
 * "CharacterFSM": methods send it events and read ActiveStateName to choose a branch. Start must
 * run before most members, because it caches the RVO controller, the FSMs, the floor limits and
 * SpawnPosition. The mood, taken from NeedManager's total need level, picks the walk animation and
 * the walking speed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Pathfinding.RVO;

public class PlayerController : BaseUI, INeedSubscriber, ICameraSubscriber, ICharacterGestureEventSubscriber {

	/// <summary>
	/// Set by NeedRefreshed from the total need level; GetAnimationForMood reads it to pick the
	/// walk animation and speedFactor.
	/// </summary>
	public EvlevoMood currentMood;

	public bool IsSelected;

	public Shadow shadow;

	private CameraScrollController cameraScrollController;

	private DynamicAnimationController animController;

	private CharacterConfigController configController;

	private GameObject floor;

	/// <summary>
	/// True only while a walk started by TeleportNearCamera runs; CameraPositionChanged cancels
	/// only such walks, and the one-argument MoveToPosition clears the flag.
	/// </summary>
	private bool isIdleMoving;

	private bool isPrevHidden;

	private LocatorController locatorController;

	private Transform mainCameraTransform;

	/// <summary>
	/// Top surface of the floor collider, computed in Start; DragCharacter never lets the character
	/// go below it.
	/// </summary>
	private float minFloorPosY;

	/// <summary>
	/// Horizontal drag limits, inset 0.5 from the floor collider's edges; a floor centred at x 0
	/// with x extent 10 gives -9.5 to 9.5.
	/// </summary>
	private float mostLeftX;

	private float mostRightX;

	private RVOController rvoController;

	private UITweener targetCircle;

	public float defaultSpeed = 1f;

	public bool isDragEnabled = true;

	public float waitTimeToFollowCamera = 1f;

	/// <summary>
	/// Coroutines started by MoveToPosition; StopMoveToPosition clears the list after stopping
	/// every coroutine.
	/// </summary>
	private readonly List<Coroutine> updaterCoroutines = new List<Coroutine>();

	/// <summary>
	/// One-shot flag: TeleportNearCamera sets it false so the next one-argument MoveToPosition
	/// skips the target circle, which then resets it to true.
	/// </summary>
	private bool showMoveIndicatorNextTime = true;

	/// <summary>
	/// Multiplies the unit steering direction in PlayerPositionUpdater; GetAnimationForMood sets it
	/// as a side effect.
	/// </summary>
	private float speedFactor = 1f;

	public PlayMakerFSM GestureFsm { get; private set; }

	public bool IsHidden { get; private set; }

	public NeedLowBubbleUI NeedLowBubble { get; private set; }

	public PlayMakerFSM PlayerFsm { get; private set; }

	/// <summary>
	/// Captured once in Start; its y and z define the walking line that every move targets.
	/// </summary>
	public Vector3 SpawnPosition { get; private set; }

	private CameraScrollController CameraScrollController {
		get {
			// Looks up the main camera's CameraScrollController on first use and caches it in the
			// field.
			return cameraScrollController = cameraScrollController ?? Camera.main.GetComponent<CameraScrollController>();
		}
	}

	/// <summary>
	/// Stops any walk, runs the ready/rotate sequence and zeroes the RVO input so the agent is left
	/// with no pending movement.
	/// </summary>
	private void OnDisable() {
		StopMoveToPosition();
		FinishPositionUpdater();
		rvoController.Move(Vector3.zero);
	}

	/// <summary>
	/// Order matters: floor must be found before its bounds are read. The final NeedRefreshed call
	/// passes a zero delta, so the starting mood is set without a transition animation.
	/// </summary>
	private void Start() {
		IsHidden = false;

		Init();

		if (animController == null) {
			animController = gameObject.GetComponent<DynamicAnimationController>();
		}

		configController = gameObject.GetComponent<CharacterConfigController>();

		SpawnPosition = transform.position;

		IsSelected = false;

		if (floor == null) {
			floor = GameObject.FindGameObjectWithTag("Floor");
		}

		locatorController = gameObject.AddMissingComponent<LocatorController>();

		rvoController = GetComponent<RVOController>();
		// The agent is given a small footprint; rotation stays off until a walk begins in
		// MoveRoutine.
		rvoController.height = 0.1f;
		rvoController.radius = 0.15f;
		rvoController.enableRotation = false;

		PlayerFsm = gameObject.GetPlayMakerFsm("CharacterFSM");
		GestureFsm = gameObject.GetPlayMakerFsm("CharacterGestureFSM");

		mainCameraTransform = Camera.main.transform;
		var floorBounds = floor.GetComponent<Collider>().bounds;
		mostRightX = (floorBounds.center + floorBounds.extents).x - 0.5f;
		mostLeftX = (floorBounds.center - floorBounds.extents).x + 0.5f;
		// Uses the floor's transform y plus half the collider height; a floor at y 0 with height 1
		// gives 0.5.
		minFloorPosY = floor.transform.position.y + floor.GetComponent<Collider>().bounds.size.y * 0.5f;

		NeedRefreshed(null, 0f, false);
	}

	/// <summary>
	/// The screen point's z is the camera-to-character depth, so ScreenToWorldPoint lands on the
	/// character's plane. The Lerp moves 30% of the remaining gap on each call: from x 0 toward a
	/// target of 10 gives 3, then 5.1.
	/// </summary>
	public void DragCharacter(Touch touch) {
		var screenPos = new Vector3(touch.position.x, touch.position.y, transform.position.z - mainCameraTransform.position.z);

		var worldPos = Camera.main.ScreenToWorldPoint(screenPos);

		// Receives the unclamped point, so the edge check sees where the finger actually is.
		CameraScrollController.IsPositionOnCameraEdge(gameObject, worldPos, touch);

		if (worldPos.y < minFloorPosY) {
			worldPos.y = minFloorPosY;
		}

		if (worldPos.x > mostRightX) {
			worldPos.x = mostRightX;
		} else if (worldPos.x < mostLeftX) {
			worldPos.x = mostLeftX;
		}

		// Depth is kept, so dragging moves only x and y.
		worldPos.z = transform.position.z;

		transform.position = Vector3.Lerp(transform.position, worldPos, 0.3f);
		if (shadow != null) {
			shadow.UpdateShadow();
		}
	}

	/// <summary>
	/// Fetches the component if Start has not cached it yet.
	/// </summary>
	public void EnableRvoController(bool enable) {
		if (rvoController == null) {
			rvoController = GetComponent<RVOController>();
		}

		rvoController.enabled = enable;
	}

	/// <summary>
	/// Ends every walk; the look target sits at the camera's z, so the character turns to face the
	/// camera.
	/// </summary>
	public void FinishPositionUpdater() {
		RemovePlayerCircle();
		SetCharacterReady();

		if (mainCameraTransform != null) {
			RotatePlayerToTarget(new Vector3(transform.position.x, transform.position.y, mainCameraTransform.position.z));
		}
	}

	/// <summary>
	/// Freezes z to the spawn line and uses up the one-shot indicator flag. A hidden character
	/// ignores the request.
	/// </summary>
	public void MoveToPosition(Vector3 worldPos) {
		if (IsHidden) {
			return;
		}

		MoveToPosition(worldPos, true, showMoveIndicatorNextTime);
		showMoveIndicatorNextTime = true;
		isIdleMoving = false;
	}

	/// <summary>
	/// Runs only when CharacterManager reports not busy or the FSM is in MoveToDecoration. Stopping
	/// first keeps at most one MoveRoutine alive. GetAnimationForMood also sets speedFactor before
	/// the routine reads it.
	/// </summary>
	public void MoveToPosition(Vector3 worldPos, bool freezePosZ, bool shouldAddTargetCircle = true) {
		if (IsHidden) {
			return;
		}

		if (!ManagerBase<CharacterManager>.Instance.IsCharacterBusy() || PlayerFsm.ActiveStateName == "MoveToDecoration") {
			StopMoveToPosition();
			animController.PlayAnimation(GetAnimationForMood("walk_basic_right"));

			float targetPosZ = SpawnPosition.z;
			if (!freezePosZ) {
				targetPosZ = worldPos.z;
			}

			// y always comes from the spawn line, so targets above or below the floor line are
			// flattened.
			var targetPosition = new Vector3(worldPos.x, SpawnPosition.y, targetPosZ);

			if (shouldAddTargetCircle) {
				AddTargetCircle(targetPosition);
			}

			// An off-screen character is first placed 0.4 from the nearest viewport edge, so the
			// walk starts near the visible area.
			if (!IsInCameraView()) {
				TeleportToNearestCameraEdge(0.4f);
			}

			updaterCoroutines.Add(StartCoroutine(MoveRoutine(targetPosition)));
		}
	}

	/// <summary>
	/// Mixes raw quaternion components: x and z come from the old rotation, y and w from the LookAt
	/// result.
	/// </summary>
	public void RotatePlayerToTarget(Vector3 targetPos) {
		var tempRotation = transform.rotation;
		transform.LookAt(targetPos);
		transform.rotation = new Quaternion(tempRotation.x, transform.rotation.y, tempRotation.z, transform.rotation.w);
	}

	/// <summary>
	/// StopAllCoroutines stops every coroutine on this behaviour, including
	/// CriticalNeedAnimationRoutine, not only the walk.
	/// </summary>
	public void StopMoveToPosition(bool resetRotation = false) {
		StopAllCoroutines();
		updaterCoroutines.Clear();

		rvoController.enableRotation = false;
		rvoController.Move(Vector3.zero);
		if (resetRotation && mainCameraTransform != null) {
			RotatePlayerToTarget(new Vector3(transform.position.x, transform.position.y, mainCameraTransform.position.z));
		}
	}

	/// <summary>
	/// The circle is instantiated once and reused. If the prefab resource is missing, it returns
	/// without showing a circle. The instance has no parent, so localPosition is the world
	/// position.
	/// </summary>
	private void AddTargetCircle(Vector3 targetPos) {
		if (targetCircle == null) {
			if (Resources.Load<GameObject>("Prefabs/Characters/TargetCircle") == null) {
				return;
			}
			targetCircle = ((GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/Characters/TargetCircle"))).GetComponent<UITweener>();
		}

		targetCircle.transform.localPosition = targetPos;
		targetCircle.gameObject.SetActive(true);
		targetCircle.ResetToBeginning();
		targetCircle.PlayForward();
	}

	/// <summary>
	/// First snaps to CharacterManager's character position on the walking line and steers there.
	/// After the updater ends, it snaps exactly onto targetPos, whose z may leave the spawn line
	/// when z was not frozen.
	/// </summary>
	private IEnumerator MoveRoutine(Vector3 targetPos) {
		rvoController.enableRotation = true;

		var characterPosition = ManagerBase<CharacterManager>.Instance.character.transform.position;
		characterPosition.z = SpawnPosition.z;
		transform.position = characterPosition;
		
		var newPositionOnWalkingLine = targetPos;
		newPositionOnWalkingLine.z = SpawnPosition.z;
		// Yielding the inner coroutine resumes this routine only after the updater breaks out of
		// its loop.
		var createdInnerCoroutine = StartCoroutine(PlayerPositionUpdater(newPositionOnWalkingLine));
		yield return createdInnerCoroutine;
		updaterCoroutines.Remove(createdInnerCoroutine);
		rvoController.enableRotation = false;
		rvoController.Move(Vector3.zero);

		transform.position = targetPos;

		FinishPositionUpdater();
	}

	/// <summary>
	/// Works in x and y only. Each frame it feeds RVO the unit direction times speedFactor. Within
	/// 0.1 of the target, shouldStop latches true, so input stays zero, and the loop exits once RVO
	/// reports exactly zero velocity.
	/// </summary>
	private IEnumerator PlayerPositionUpdater(Vector3 position, bool finishedMovement = false) {
		var shouldStop = false;
		var targetPos = new Vector2(position.x, position.y);
		while (true) {
			var evlevoPosition = (Vector2)transform.position;
			var distanceToTarget = Vector2.Distance(evlevoPosition, targetPos);
			// At the target the difference is zero and normalized returns the zero vector.
			var movementDirection = (Vector3)(targetPos - evlevoPosition).normalized;

			if (distanceToTarget <= 0.1f) {
				shouldStop = true;
			}

			if (shouldStop) {
				rvoController.Move(Vector3.zero);
			} else {
				rvoController.Move(movementDirection * speedFactor);
			}

			if (rvoController.velocity == Vector3.zero && shouldStop) {
				break;
			}

			yield return null;
		}

		if (finishedMovement) {
			FinishPositionUpdater();
		}
	}

	private void RemovePlayerCircle() {
		if (targetCircle != null) {
			targetCircle.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Removes from NeedManager only when IsManagerActive reports true; the gesture handler is
	/// optional.
	/// </summary>
	public void CancelSubscription() {
		if (ManagerBase<NeedManager>.IsManagerActive()) {
			ManagerBase<NeedManager>.Instance.RemoveDelegate(this);
		}

		var gestureHandler = GetComponent<CharacterGestureHandler>();
		if (gestureHandler != null) {
			gestureHandler.RemoveDelegate(this);
		}
	}

	/// <summary>
	/// A total level of 5 means Happy, 1 means Sad and any other value means Normal; work happens
	/// only when the mood changes. A near-zero delta changes the mood without animating. Example:
	/// level 3, mood Sad, delta 0.2 and walk_sad playing gives Normal with walk_basic_right.
	/// </summary>
	public void NeedRefreshed(ActiveNeed aNeed, float delta, bool isTick) {
		var totalNeedLevel = ManagerBase<NeedManager>.Instance.GetTotalNeedLevel();

		var noTransition = Math.Abs(delta) < Mathf.Epsilon;

		if (totalNeedLevel == 5) {
			if (currentMood != EvlevoMood.Happy) {
				currentMood = EvlevoMood.Happy;
				if (!noTransition && !ManagerBase<CharacterManager>.Instance.IsCharacterBusy()) {
					// The full-bar animation plays only when the character is not busy, and marks
					// it ready when finished.
					animController.PlayAnimation("needbarfull", () => SetCharacterReady());
				}
			}
		} else if (totalNeedLevel == 1) {
			if (currentMood != EvlevoMood.Sad) {
				currentMood = EvlevoMood.Sad;

				// Swaps the walk only if the other walk is currently playing; idle or other
				// animations are left alone.
				if (!noTransition && gameObject.GetComponent<Animation>().IsPlaying("walk_basic_right")) {
					configController.DeactivateAllAnimatableItems();
					animController.PlayAnimation("walk_sad");
				}
			}
		} else {
			if (currentMood != EvlevoMood.Normal) {
				currentMood = EvlevoMood.Normal;

				if (!noTransition && gameObject.GetComponent<Animation>().IsPlaying("walk_sad")) {
					configController.DeactivateAllAnimatableItems();
					animController.PlayAnimation("walk_basic_right");
				}
			}
		}
	}

	/// <summary>
	/// Counterpart of CancelSubscription; a missing gesture handler is logged, not thrown.
	/// </summary>
	public void Subscribe() {
		ManagerBase<NeedManager>.Instance.AddDelegate(this);

		var gestureHandler = GetComponent<CharacterGestureHandler>();
		if (gestureHandler != null) {
			gestureHandler.AddDelegate(this);
		} else {
			LogManager.Instance.logError("No CharacterGestureHandler found on GO that has PlayerController on it");
		}
	}

	/// <summary>
	/// Waits for the end of the frame, then shifts the character so the named locator, or
	/// locator_default if absent, lands on targetPos. Character at x 0, locator at x 1, target x 5:
	/// the new position is 0 - (1 - 5) = 4.
	/// </summary>
	public IEnumerator ActivateLocator(Vector3 targetPos, string locatorName) {
		yield return new WaitForEndOfFrame();

		var locatorPos = Vector3.zero;
		if (locatorController.HasLocator(locatorName)) {
			locatorPos = locatorController.GetLocator(locatorName).position;
		} else {
			locatorPos = locatorController.GetLocator("locator_default").position;
		}

		targetPos = transform.position - (locatorPos - targetPos);
		transform.position = targetPos;
	}

	/// <summary>
	/// Cancels any item interaction in the FSM before the need animation starts.
	/// </summary>
	public void CriticalNeedAnimation() {
		StopMoveToPosition();
		rvoController.Move(Vector3.zero);
		PlayerFsm.SendEvent("ItemInteractionCanceled");
		StartCoroutine(CriticalNeedAnimationRoutine());
	}

	public void FinishInteractionAnimation() {
		configController.DeactivateAllAnimatableItems();
		TeleportToWalkingLine();
		EnableRvoController(true);
	}

	public void InteruptCriticalNeedAnimation() {
		if (NeedLowBubble == null) {
			return;
		}

		NeedLowBubble.Hide(true);
	}

	/// <summary>
	/// Returns the need shown by the current low-need bubble, or null when there is none.
	/// </summary>
	public Need IsCriticalNeedAnimationPlaying() {
		return NeedLowBubble == null ? null : NeedLowBubble.RelatedNeed;
	}

	/// <summary>
	/// Menus are locked here and unlocked through FinishInteractionAnimation, TeleportToWalkingLine
	/// and SetCharacterReady once the FSM is Idle. Item activation runs as a separate coroutine
	/// alongside the animation.
	/// </summary>
	public void PlayCharacterAnimation(string animName) {
		if (!gameObject.activeInHierarchy) {
			return;
		}

		PlayerFsm.SendEvent("CharacterAnimation");
		ManagerBase<UIManager>.Instance.LockAllMenu();

		var animInfo = ManagerBase<CharacterManager>.Instance.animInfoCollection.GetAnimationInfo(animName);
		if (animInfo != null) {
			StartCoroutine(configController.ActivateAnimatableItems(animInfo.RequiredItemList, () => { }));
		}

		animController.PlayAnimation(animName, () => FinishInteractionAnimation(), true, null, null, false);
	}

	/// <summary>
	/// Waits one frame, then waits until the RVO agent has stopped. Only the first critical need is
	/// used; a need named Bath would play bath_need. Nothing happens when the list is null or
	/// empty.
	/// </summary>
	private IEnumerator CriticalNeedAnimationRoutine() {
		yield return null;
		var criticalNeeds = ManagerBase<NeedManager>.Instance.GetCriticalNeeds();
		if (criticalNeeds != null && criticalNeeds.Count > 0) {
			while (rvoController.velocity.sqrMagnitude > 0f) {
				yield return null;
			}

			FinishPositionUpdater();

			var animName = criticalNeeds[0].Need.Name.ToLowerInvariant() + "_need";

			animController.PlayAnimation(animName, () => SetCharacterReady());

			if (NeedLowBubble != null) {
				NeedLowBubble.Hide();
			}

			// A new bubble is created each time; any previous one is hidden first.
			GameObject go = transform.AddChild("Prefabs/Menu/NeedLowBubble");
			NGUITools.AddMissingComponent<UIFollowTarget>(go);
			NGUITools.AddMissingComponent<TweenScale>(go);
			NeedLowBubble = NGUITools.AddMissingComponent<NeedLowBubbleUI>(go);
			NeedLowBubble.RelatedNeed = criticalNeeds[0].Need;
			NeedLowBubble.Show();
		}
	}

	/// <summary>
	/// Has a side effect: with Happy, walking becomes running_happy at 2.25 times defaultSpeed;
	/// with Sad, it becomes walk_sad at 0.675 times. Idle while Sad keeps its name and leaves
	/// speedFactor as it was.
	/// </summary>
	private string GetAnimationForMood(string animName) {
		string ret;
		if (animName == "idle_default" && currentMood == EvlevoMood.Sad) {
			ret = "idle_default";
		} else if (animName == "walk_basic_right" && currentMood == EvlevoMood.Happy) {
			ret = "running_happy";
			speedFactor = defaultSpeed * 2.25f;
		} else if (animName == "walk_basic_right" && currentMood == EvlevoMood.Sad) {
			ret = "walk_sad";
			speedFactor = defaultSpeed * 0.675f;
		} else {
			speedFactor = defaultSpeed * 1f;
			ret = animName;
		}

		return ret;
	}

	/// <summary>
	/// Bubbles are always hidden. Everything else happens only when CharacterManager reports an
	/// interruptible state, and the reset turns the character to face the camera.
	/// </summary>
	public void InteruptCharacter() {
		HideAllBubbles();
		if (ManagerBase<CharacterManager>.Instance.IsCharacterInteruptableState()) {
			StopMoveToPosition(true);
			configController.DeactivateAllAnimatableItems();
			EnableRvoController(true);
			PlayerFsm.SendEvent("Interupt");
		}
	}

	/// <summary>
	/// Cancels only idle walks started by TeleportNearCamera, once they leave the view.
	/// </summary>
	public void CameraPositionChanged(Vector3 deltaPosition) {
		if (isIdleMoving && PlayerFsm.ActiveStateName == "MoveToPosition" && !IsInCameraView()) {
			StopMoveToPosition();
			FinishPositionUpdater();
			rvoController.Move(Vector3.zero);
			isIdleMoving = false;
		}
	}

	/// <summary>
	/// IsHidden makes both MoveToPosition overloads return early. Renderers and colliders are
	/// switched off while the GameObject stays active.
	/// </summary>
	public void Hide() {
		InteruptCharacter();
		PlayerFsm.SendEvent("Hide");
		IsHidden = true;

		foreach (var smr in gameObject.GetComponentsInChildren<SkinnedMeshRenderer>()) {
			smr.enabled = false;
		}

		if (rvoController != null) {
			if (rvoController.velocity.magnitude > 0f) {
				StopMoveToPosition();
				FinishPositionUpdater();
			}

			rvoController.Move(Vector3.zero);
		}

		EnableInteractionColliders(false);
	}

	public void HideAllBubbles() {
		if (NeedLowBubble != null) {
			NeedLowBubble.Hide(true);
		}

		if (IdleRequestBubbleUI.Instance != null) {
			IdleRequestBubbleUI.Instance.Hide(true);
		}
	}

	/// <summary>
	/// Tests points 0.5 to each side of the character; it counts as visible if either falls in
	/// viewport x 0 to 1. Height is ignored.
	/// </summary>
	public bool IsInCameraView() {
		var pos = transform.position;
		var offset = 0.5f;
		var view1 = pos;
		view1.x += offset;
		var view2 = pos;
		view2.x -= offset;
		view1 = Camera.main.WorldToViewportPoint(view1);
		view2 = Camera.main.WorldToViewportPoint(view2);
		return (view1.x >= 0f && view1.x <= 1f) || (view2.x >= 0f && view2.x <= 1f);
	}

	/// <summary>
	/// Menus unlock only if the FSM is in Idle after the CharacterReady event.
	/// </summary>
	public void SetCharacterReady() {
		HideAllBubbles();
		PlayerFsm.SendEvent("CharacterReady");
		if (PlayerFsm.ActiveStateName == "Idle") {
			ManagerBase<UIManager>.Instance.UnlockAllMenu();
		}
	}

	public void Show() {
		IsHidden = false;

		foreach (var smr in gameObject.GetComponentsInChildren<SkinnedMeshRenderer>()) {
			smr.enabled = true;
		}

		EnableInteractionColliders(true);

		PlayerFsm.SendEvent("Show");
	}

	private void EnableInteractionColliders(bool enable) {
		var interactionSetup = GetComponent<CharacterInteractionSetup>();
		if (interactionSetup != null) {
			interactionSetup.EnableInteractionColliders(enable);
		}
	}

	/// <summary>
	/// Jumps to the nearest edge, then lets the FSM walk the character toward the camera's x on the
	/// spawn line, with no target circle. It is marked as an idle walk.
	/// </summary>
	public void TeleportNearCamera() {
		var targetPosition = new Vector3(mainCameraTransform.position.x, SpawnPosition.y, SpawnPosition.z);

		TeleportToNearestCameraEdge();

		showMoveIndicatorNextTime = false;

		PlayerFsm.FsmVariables.GetFsmVector3("TouchPosition").Value = targetPosition;
		PlayerFsm.SendEvent("MoveToPosition");

		isIdleMoving = true;
	}

	/// <summary>
	/// Moves the camera and the character to the same x; their y and z are unchanged.
	/// </summary>
	public void TeleportNearPosition(Vector3 targetPosition) {
		StopMoveToPosition();

		CameraScrollController.transform.position = new Vector3(targetPosition.x, CameraScrollController.transform.position.y, CameraScrollController.transform.position.z);

		transform.position = new Vector3(targetPosition.x, transform.position.y, transform.position.z);
	}

	/// <summary>
	/// Picks the right viewport edge if the character is right of the camera, else the left. The
	/// depth is camera-to-spawn distance, so the edge point lies on the walking plane. The offset
	/// goes on the character's side: camera at 0, right edge 10 and character at 20 gives 10.5; a
	/// character at 5 gives 9.5.
	/// </summary>
	public void TeleportToNearestCameraEdge(float teleportOffset = 0.5f) {
		var currentPos = transform.position;
		var edgePos = Camera.main.ViewportToWorldPoint(new Vector3((currentPos.x > mainCameraTransform.position.x ? 1 : 0), 0, Mathf.Abs(mainCameraTransform.position.z - SpawnPosition.z)));

		var distanceToEdge = edgePos.x - currentPos.x;
		edgePos.x += distanceToEdge < 0 ? teleportOffset : -teleportOffset;
		edgePos.y = currentPos.y;
		edgePos.z = currentPos.z;

		transform.position = edgePos;
	}

	/// <summary>
	/// Snaps z only when it is off by 0.1 or more, and always marks the character ready.
	/// </summary>
	public void TeleportToWalkingLine() {
		var currentPos = transform.position;

		currentPos.z = SpawnPosition.z;

		if (Vector3.Distance(transform.position, currentPos) >= 0.1f) {
			transform.position = currentPos;
		}

		SetCharacterReady();
	}

	/// <summary>
	/// Opening disables RVO and shows a hidden character; closing plays the mood's idle animation
	/// and re-enables RVO.
	/// </summary>
	public void PrepareUiCharacter(bool isOpen) {
		if (isOpen) {
			EnableRvoController(false);

			if (IsHidden) {
				isPrevHidden = true;
				Show();
			}
		} else {
			animController.PlayAnimation(GetAnimationForMood("idle_default"));
			EnableRvoController(true);
			if (isPrevHidden) {
				isPrevHidden = false;
			}
		}
	}

	public void FriendInteraction(string animName) {
		var animInfo = ManagerBase<CharacterManager>.Instance.animInfoCollection.GetAnimationInfo(animName);
		if (animInfo != null) {
			StartCoroutine(configController.ActivateAnimatableItems(animInfo.RequiredItemList, () => { }));
		}

		// The finish callback tells the FSM the interaction ended and clears animatable items.
		animController.PlayAnimation(animName, () => FriendInteractionFinished(), true, null, null, false);
	}

	/// <summary>
	/// Default spot is 2 units left of the friend. With a locator, it uses locator_&lt;anim&gt;,
	/// falling back to locator_fr_main_default only if that exists; the locator's localPosition is
	/// added to the friend's world position. The nested MoveRoutine finishes the walk, including
	/// CharacterReady, before either FSM gets the interaction events.
	/// </summary>
	public IEnumerator InteractWithFriend(GameObject friend, string animName, string friendAnim) {
		var targetPos = new Vector3(friend.transform.position.x - 2, friend.transform.position.y, friend.transform.position.z);

		var frLocatorController = friend.GetComponent<LocatorController>();
		if (frLocatorController != null) {
			var frLocatorName = "locator_" + animName.ToLowerInvariant();
			if (!frLocatorController.HasLocator(frLocatorName) && frLocatorController.HasLocator("locator_fr_main_default")) {
				frLocatorName = "locator_fr_main_default";
			}

			targetPos = friend.transform.position + frLocatorController.GetLocator(frLocatorName).localPosition;
		}

		yield return MoveRoutine(targetPos);

		var friendFSM = friend.GetPlayMakerFsm();
		friendFSM.FsmVariables.GetFsmString("FriendAnimation").Value = friendAnim;
		friendFSM.SendEvent("InteractWithEvlevo");

		PlayerFsm.FsmVariables.GetFsmString("CharacterAnimation").Value = animName;
		PlayerFsm.SendEvent("InteractWithFriend");
	}

	private void FriendInteractionFinished() {
		PlayerFsm.SendEvent("InteractionFinished");
		configController.DeactivateAllAnimatableItems();
	}

	/// <summary>
	/// Horizontal slides are ignored. If the delta-to-absolute-delta ratio is at least 0.7 on an
	/// upward vertical slide, a drag starts; delta 8 over 10 gives 0.8. A ratio below 0.7 on a
	/// vertical slide tickles instead.
	/// </summary>
	public void OnSlideBegin(CharacterGestureHandler.GestureData gestureData) {
		if (gestureData.InitialGestureSlideAxes == CharacterGestureHandler.GestureData.GestureSlideAxis.HorizontalSlide) {
			return;
		}

		if (gestureData.touchPositionDelta.magnitude / gestureData.touchPositionAbsoluteDelta.magnitude >= 0.7 && gestureData.InitialGestureSlideAxes == CharacterGestureHandler.GestureData.GestureSlideAxis.VerticalSlide && gestureData.InitialGestureVerticalDirection == CharacterGestureHandler.GestureData.GestureVerticalDirection.Up) {
			// Any walk is cancelled before the drag check, so an upward slide stops movement even
			// when dragging is off.
			if (PlayerFsm.ActiveStateName == "MoveToPosition") {
				StopMoveToPosition();
				FinishPositionUpdater();
				rvoController.Move(Vector3.zero);
				PlayerFsm.SendEvent("CharacterReady");
			}

			if (!isDragEnabled) {
				return;
			}

			PlayerFsm.SendEvent("Gesture");
			PlayerFsm.SendEvent("CharacterDrag");
		} else if (gestureData.touchPositionDelta.magnitude / gestureData.touchPositionAbsoluteDelta.magnitude < 0.7 && gestureData.InitialGestureSlideAxes == CharacterGestureHandler.GestureData.GestureSlideAxis.VerticalSlide) {
			PlayerFsm.SendEvent("Gesture");
			PlayerFsm.SendEvent("CharacterTickle");
		}
	}

	/// <summary>
	/// Only taps on the head part react.
	/// </summary>
	public void OnTap(CharacterGestureHandler.GestureData gestureData) {
		if (gestureData.touchTargetPartType == CharacterPartInputReceiver.PartType.Head) {
			PlayerFsm.SendEvent("Gesture");
			PlayerFsm.SendEvent("CharacterHit");
		}
	}

	public void OnTouchBegin(CharacterGestureHandler.GestureData gestureData) {
		PlayerFsm.SendEvent("TouchBegin");
	}

	public void OnTouchEnd(CharacterGestureHandler.GestureData gestureData) {
		PlayerFsm.SendEvent("TouchEnd");
	}

	/// <summary>
	/// Drag moves are applied only while the FSM is in CharacterDrag.
	/// </summary>
	public void OnTouchMove(CharacterGestureHandler.GestureData gestureData) {
		if (PlayerFsm.ActiveStateName == "CharacterDrag") {
			DragCharacter(gestureData.lastTouch);
		}
	}

	private Coroutine FirePlaymakerEventsWithFrameDelay(string[] eventsToFire) {
		return StartCoroutine(FirePlaymakerEventsWithFrameDelayRoutine(eventsToFire));
	}

	/// <summary>
	/// Sends one event per frame, giving the FSM a frame to react between events.
	/// </summary>
	private IEnumerator FirePlaymakerEventsWithFrameDelayRoutine(string[] eventsToFire) {
		foreach (var eventName in eventsToFire) {
			PlayerFsm.SendEvent(eventName);

			yield return null;
		}
	}

	/// <summary>
	/// The FSM is told when the gesture animation finishes.
	/// </summary>
	public void PlayGestureAnimation(string animName) {
		animController.PlayAnimation(animName, () => PlayerFsm.SendEvent("GestureAnimationEnd"));
	}

	public void TouchBegin(Touch touch) {
		PlayerFsm.SendEvent("TouchBegin");
	}

}
