/*
 * Drives one placed decoration through touch input, overlap checks, placement and purchase.
 * TouchDetected sends each touch phase to TouchBegin, TouchMoved or TouchEnd. These use the hold
 * time in milliseconds, the slide distance in screen units and the shared itemState to choose
 * between a tap, a drag menu, entering decoration mode, dragging, or sliding the camera. Trigger
 * callbacks fill the collisions list with overlapping sibling decorations. An empty list marks the
 * spot valid, and a non-empty one tints the item red. On release the item snaps to the nearest
 * decor line or a slot. SaveDecoration then buys a trial item, keeps a valid one, or removes an
 * invalid one. Start must reach isReady before any of this positioning runs.
 */
using UnityEngine;
using System.Collections.Generic;
using com.calnero.sounds;
using com.calnero.localization;
using com.calnero.tracer;
using System.Linq;
using com.calnero.managers.rewardManager;
using FluxCore;

/// <summary>
/// TouchReceiver subclass whose touch entry point is TouchDetected; trigger callbacks are handled
/// only while the game state is Decoration.
/// </summary>
public class DecorationItemController : TouchReceiver {

    /// <summary>
    /// When still null at Start it is looked up by decorationId, so either this or decorationId
    /// must be set before Start runs.
    /// </summary>
    public Decoration decorationDetails;

    public int decorationId;

    /// <summary>
    /// Handed to HouseManager.AddOwnedDecoration when a trial item is bought.
    /// </summary>
    public string generatedId;

    /// <summary>
    /// While false, a DIY item opens the DIY pop-up on tap and cannot serve as a slot host in
    /// IsSlotContainerAvailable.
    /// </summary>
    public bool isDIYComplete;

    [HideInInspector]
    public bool isFromDecorationMenu;

    [HideInInspector]
    public bool isTrialDecoration;

    /// <summary>
    /// Written by HighlightSelected (true only when collisions is empty) and cleared by
    /// ClearHighlight; SaveDecoration uses it to decide between buying, keeping and destroying.
    /// </summary>
    public bool isValidPosition;

    public Shadow shadow;

    /// <summary>
    /// Snapped resting position computed by SetInitialPosition during Start.
    /// </summary>
    private Vector3 initialPosition;

    public Vector3 InitialPosition {
        get {
            return this.initialPosition;
        }
    }

    /// <summary>
    /// Start suspends until this becomes true, and only then enables the collider and positions the
    /// item.
    /// </summary>
    public bool isReady;

    /// <summary>
    /// Semi-transparent red tint applied while the item overlaps another decoration.
    /// </summary>
    private readonly Color collisionColorRed = new Color(1.0f, 0.3f, 0.3f, 0.627451f);

    /// <summary>
    /// Overlapping colliders tagged Decoration that share this item's parent; entries are never
    /// duplicated, and destroyed entries are pruned in CheckIsValidPosition.
    /// </summary>
    private readonly List<Collider> collisions = new List<Collider>();

    /// <summary>
    /// Compared with screen-space distances between touch positions; beyond it a touch counts as a
    /// camera slide.
    /// </summary>
    private const float DECORATION_DISCARD_SLIDELIMIT = 50.0f;

    /// <summary>
    /// Milliseconds, because GetTouchDuration multiplies realtime seconds by 1000; a hold longer
    /// than this can switch the game into decoration mode.
    /// </summary>
    private const float DECORATION_DRAG_TIMER = 300.0f;

    /// <summary>
    /// Milliseconds; holds longer than this open the drag menu, and taps shorter than this trigger
    /// interaction. It is also reused as the size of the purchase reward drop.
    /// </summary>
    private const float DECORATION_INTERACTION_TIMER = 200.0f;

    /// <summary>
    /// World units: an item above a line by no more than this distance is placed on the line at
    /// once instead of falling.
    /// </summary>
    private readonly float DECORATION_SNAP_DISTANCE = 0.2f;

    private CameraScrollController cameraController;

    /// <summary>
    /// Latest touch stored by TouchDetected and read by the drag, slide and raycast helpers.
    /// </summary>
    private Touch currentTouch;

    /// <summary>
    /// The z component holds the camera-to-item depth so ScreenToWorldPoint returns a point in the
    /// item's plane.
    /// </summary>
    private Vector3 currentTouchPosition = Vector3.zero;

    private Vector3 currentWorldPosition = Vector3.zero;

    private PlayMakerFSM decorationFSM;

    /// <summary>
    /// Lazily caches the PlayMaker FSM on this object; it may stay null, which is why SendFsmEvent
    /// checks it.
    /// </summary>
    public PlayMakerFSM DecorationFsm {
        get {
            if (this.decorationFSM == null) {
                this.decorationFSM = this.gameObject.GetPlayMakerFsm();
            }

            return this.decorationFSM;
        }
    }

    private DecorationModeRibbonUI decorModeRibbon;

    private DecorationDragMenuUI dragMenuUI;

    private DecorationUI editMenuUI;

    private GameObject floor;

    private bool isVisitMode;

    /// <summary>
    /// Shared by the touch handlers: Normal, DragMode, DiscardInteraction (the rest of the touch
    /// only slides the camera) or PlayingAnimation; TouchEnd always returns it to Normal.
    /// </summary>
    private DecorationItemState itemState;

    /// <summary>
    /// In Start it preserves a non-menu item's spawned position across SetInitialPosition.
    /// </summary>
    private Vector3 lastPosition = Vector3.zero;

    private MaterialInfo matInfo;

    /// <summary>
    /// Every object tagged DecorLine at Start; FindNearestDecorLinePosition needs at least one,
    /// since Aggregate throws on an empty sequence.
    /// </summary>
    private readonly List<GameObject> decorLines = new List<GameObject>();

    /// <summary>
    /// Set true at the start of DecorationItemClicked and cleared by the interaction and floor-move
    /// branches, which consume the tap themselves.
    /// </summary>
    private bool slideCamera;

    private Vector3 touchBeginPosition;

    private float touchBeginTime;

    private float touchDuration;

    [ContextMenu("CheckPosition")]
    public void CheckIsValidPosition() {
        // Walks backwards so RemoveAt does not shift entries not yet visited; Unity's == reports
        // destroyed colliders as null.
        for (int i = this.collisions.Count - 1; i >= 0; i--) {
            Collider col = this.collisions[i];
            if (col == null) {
                this.collisions.RemoveAt(i);
            }
        }

        if (this.collisions.Count == 0) {
            this.HighlightSelected(true);
        } else {
            this.HighlightSelected(false);
        }
    }

    /// <summary>
    /// Public because OnDestroy of an overlapping decoration calls it directly to remove itself
    /// from this item's list.
    /// </summary>
    public void OnTriggerExit(Collider col) {
        if (GameManager.Instance.GameState != GameStateKeys.Decoration ||
            col == null || col.gameObject == null || !col.gameObject.CompareTag("Decoration")) {
            return;
        }

        this.collisions.Remove(col);
        this.CheckIsValidPosition();

        DecorationUI storeUI = this.isFromDecorationMenu ? DecorationUI.activeStoreUI : DecorationUI.activeDecorationUI;

        // Once the last overlap clears while the other collider is the touched object, the scale
        // tween stops and the edit menu snaps back to the tween's start scale, undoing the
        // PlayForward in UpdateCollisions.
        if (this.collisions.Count == 0 && TouchManager.Instance.activeGameObject == col.gameObject && storeUI != null) {
            storeUI.GetComponent<TweenScale>().enabled = false;
            storeUI.transform.localScale = storeUI.GetComponent<TweenScale>().from;
        }
    }

    private GameObject nearestSlot;

    /// <summary>
    /// Calls OnTriggerExit on each overlapping decoration with this box so they drop this item and
    /// recheck their own highlight; it then re-enables the ribbon's OK button for this item.
    /// </summary>
    protected override void OnDestroy() {
        base.OnDestroy();
        foreach (Collider currentCollider in this.collisions) {
            if (currentCollider != null) {
                currentCollider.gameObject.GetComponent<DecorationItemController>().
                OnTriggerExit(this.gameObject.GetComponent<BoxCollider>());
            }
        }

        if (this.decorModeRibbon != null) {
            this.decorModeRibbon.EnableOkButton(this, true);
        }
    }

    /// <summary>
    /// Returns true when the collider should be ignored: missing, not tagged Decoration, under a
    /// different parent, or already recorded. The last check matters because OnTriggerStay reports
    /// the same collider every physics step.
    /// </summary>
    private bool CheckDecorationCollider(Collider col) {
        return col == null || col.gameObject == null || !col.gameObject.CompareTag("Decoration") || col.transform.parent != this.transform.parent || this.collisions.Contains(col);
    }

    /// <summary>
    /// Returns true to ignore the collider: the item is not attachable, the collider is not a Slot,
    /// or no edit menu is cached.
    /// </summary>
    private bool CheckSlotCollider(BoxCollider col) {
        return col == null || col.gameObject == null || !this.decorationDetails.IsAttachable || !col.gameObject.CompareTag("Slot") || this.editMenuUI == null;
    }

    private void OnTriggerEnter(Collider col) {
        if (GameManager.Instance.GameState != GameStateKeys.Decoration) {
            return;
        }

        this.UpdateCollisions(col as BoxCollider);
    }

    /// <summary>
    /// Runs every physics step during an overlap; duplicates are filtered in
    /// CheckDecorationCollider.
    /// </summary>
    private void OnTriggerStay(Collider col) {
        if (GameManager.Instance.GameState != GameStateKeys.Decoration) {
            return;
        }

        this.UpdateCollisions(col as BoxCollider);
        this.UpdateNearestSlot(col as BoxCollider);
    }

    private System.Collections.IEnumerator Start() {
        this.Init();
        this.isVisitMode = VisitManager.Instance.IsVisitMode();

        this.cameraController = Camera.main.GetComponent<CameraScrollController>();

        this.decorLines.AddRange(GameObject.FindGameObjectsWithTag("DecorLine"));
        if (this.decorationDetails == null) {
            this.decorationDetails = StorageManager.Instance.decorItemCollection.GetDecorationDetailsById(this.decorationId);
        }

        this.decorModeRibbon = DecorationModeRibbonUI.Instance;
        this.isValidPosition = false;
        // Null arguments make it fetch the floor and wallpaper generators from HouseManager.
        this.UpdateFloorAndWall(null, null);

        yield return new WaitUntil(() => this.isReady);

        this.gameObject.GetComponent<BoxCollider>().enabled = true;
        // A non-menu item computes initialPosition, which moves it to the snapped spot, and is
        // then put back where it was spawned. A menu item stays at the snapped spot.
        if (!this.isFromDecorationMenu) {
            this.lastPosition = transform.position;
            this.SetInitialPosition();
            this.transform.position = this.lastPosition;
        } else {
            this.SetInitialPosition();
        }

        // Logs an item positioned below y -100 but leaves it in place.
        if (this.transform.position.y < -100f) {
            LogManager.Instance.log(FluxUtils.stringArrayToString(
                                        "ItemPosition is wrong. ItemId:", this.decorationId,
                                        " Position:", this.transform.position.y),
                                    LogPriority.ERROR, "DecorationItemController", "Start");
        }

        this.SetTagAndLayer();
        this.matInfo = this.decorationDetails.ItemInfo.ModelInfo.GetMaterialInfo(0);
        this.gameObject.GetComponent<Renderer>().material.PrepareMaterial(this.matInfo, true);

        // Camera-to-item depth for later ScreenToWorldPoint calls; Drag recomputes it on each
        // call.
        this.currentTouchPosition.z = this.transform.position.z - Camera.main.transform.position.z;

        // In visit mode an unfinished DIY item starts in DiscardInteraction; TouchBegin returns it
        // to Normal on the next touch.
        if (this.isVisitMode && this.decorationDetails.IsDoItYourselfItem && !this.isDIYComplete) {
            this.ChangeItemState(DecorationItemState.DiscardInteraction);
        }

        if (this.shadow != null) {
            this.shadow.UpdateShadow();
        }
    }

    /// <summary>
    /// Records a new overlap and rechecks validity. If the other object is the one being touched,
    /// this item is also tinted red.
    /// </summary>
    private void UpdateCollisions(BoxCollider col) {
        if (this.CheckDecorationCollider(col)) {
            return;
        }

        this.collisions.Add(col);
        this.CheckIsValidPosition();

        if (TouchManager.Instance.activeGameObject == col.gameObject) {
            MeshRenderer rendererGO = this.gameObject.GetComponent<MeshRenderer>();
            rendererGO.material.shader = MaterialUtil.GetMaterialShader(ShaderType.TransparentZWrite);
            rendererGO.material.SetColor("_Color", this.collisionColorRed);
        }

        DecorationUI storeUI = this.isFromDecorationMenu ? DecorationUI.activeStoreUI : DecorationUI.activeDecorationUI;

        // On the first overlap only, while this item is the touched one, the edit menu plays its
        // scale tween forward.
        if (this.collisions.Count == 1 && TouchManager.Instance.activeGameObject == this.gameObject && storeUI != null) {
            storeUI.GetComponent<TweenScale>().PlayForward();
        }
    }

    /// <summary>
    /// Remembers a slot whose box contains this item's box at a 0.99 factor. When containment is
    /// lost, the field is cleared only if that same slot was the one remembered.
    /// </summary>
    private void UpdateNearestSlot(BoxCollider col) {
        if (this.CheckSlotCollider(col)) {
            return;
        }

        if (col.ContainsBoxCollider(this.gameObject.GetComponent<BoxCollider>(), 0.99f)) {
            this.nearestSlot = col.gameObject;
        } else if (this.nearestSlot != null && this.nearestSlot == col.gameObject) {
            this.nearestSlot = null;
        }
    }

    /// <summary>
    /// Leaves the camera-slide state, restarts the hold timer, and in decoration mode moves the
    /// edit menu to the item.
    /// </summary>
    public void TouchBegin() {
        if (this.itemState == DecorationItemState.DiscardInteraction) {
            this.ChangeItemState(DecorationItemState.Normal);
        }

        this.ResetTouchTimer();
        if (GameManager.Instance.GameState == GameStateKeys.Decoration) {
            this.UpdateDecorationEditMenu();
        }
    }

    /// <summary>
    /// If the character cannot interact, a busy tween is shown on touch down and the item stops
    /// receiving this touch.
    /// </summary>
    public override void TouchDetected(Touch touch) {
        if (!CharacterManager.Instance.IsCharacterInteractable()) {
            if (touch.phase == TouchPhase.Began) {
                TweenHelper.CreateBusyTween();
            }

            TouchManager.Instance.RemoveActiveGameObject(this.gameObject);
            return;
        }

        this.currentTouch = touch;
        // Measured from touchBeginTime, which TouchBegin resets only later on a Began phase.
        this.touchDuration = this.GetTouchDuration();

        if (touch.phase == TouchPhase.Began) {
            this.touchBeginPosition = touch.position;
            this.TouchBegin();

        } else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
            // Stationary touches also go to TouchMoved, so hold timers keep advancing without any
            // movement.
            this.TouchMoved();

        } else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
            // Ended and Canceled both finish the touch, select the item in the cheat helper, and
            // release it from TouchManager.
            this.TouchEnd();
            this.PrepareDecorationHelperCheat();
            TouchManager.Instance.RemoveActiveGameObject(this.gameObject);
        }
    }

    /// <summary>
    /// Decoration mode outside a visit: applies the last drag, then either finishes a camera slide
    /// or snaps an unattached Normal-type item, and rechecks validity. Otherwise a non-sliding
    /// touch in Normal game state counts as a click. The state is always reset to Normal at the
    /// end.
    /// </summary>
    public void TouchEnd() {
        if (GameManager.Instance.GameState == GameStateKeys.Decoration && !this.isVisitMode) {
            this.slideDistance = Vector2.Distance(this.currentTouch.position, this.touchBeginPosition);

            if (this.itemState == DecorationItemState.DragMode) {
                this.Drag();
            }

            if (this.itemState == DecorationItemState.DiscardInteraction) {
                this.SlideCamera(false);
            } else if (!this.IsDecorationAttached() && this.decorationDetails.Type == DecorationType.Normal) {
                this.SnapToNearestAvailablePosition();
            }

            this.CheckIsValidPosition();
        } else if (this.itemState != DecorationItemState.DiscardInteraction && GameManager.Instance.GameState == GameStateKeys.Normal) {
            this.DecorationItemClicked();
        } else if (this.itemState == DecorationItemState.DiscardInteraction) {
            this.SlideCamera(false);
        }

        this.slideDistance = 0;
        this.itemState = DecorationItemState.Normal;
    }

    private float slideDistance;

    public void TouchMoved() {
        // Checked in priority order: camera sliding, then dragging, then hold detection. The final
        // branch covers visit mode and PlayingAnimation, where only a slide past 50 units moves
        // the camera.
        this.slideDistance = Vector2.Distance(this.currentTouch.position, this.touchBeginPosition);

        if (this.itemState == DecorationItemState.DiscardInteraction) {
            this.SlideCamera(false);
        } else if (!this.isVisitMode && this.itemState == DecorationItemState.DragMode) {
            this.SendFsmEvent("Drag");
        } else if (!this.isVisitMode && this.itemState == DecorationItemState.Normal) {
            this.CheckDecorationModeActivation();
        } else if (this.slideDistance > DECORATION_DISCARD_SLIDELIMIT) {
            this.SlideCamera();
        }
    }

    /// <summary>
    /// Records the world position, lets DecorationAttachable attach to the slot, and keeps the
    /// resulting local position as the fall target. It then restores the old world y so the item
    /// falls from where it was dropped.
    /// </summary>
    private void AttachDecorationToSlot(GameObject highestSlot) {
        Vector3 pos = this.transform.position;

        this.gameObject.GetComponent<DecorationAttachable>().AttachDecoration(highestSlot, this.transform.position);

        Vector3 fall = this.transform.localPosition;

        this.transform.SetPositionY(pos.y);

        this.StartCoroutine(this.DecorationFallAction(fall));
    }

    /// <summary>
    /// Normal game state: past 200 ms with no drag menu, the menu opens. A later call past 300 ms
    /// enters decoration mode if the finger is still over the item; otherwise the timer restarts.
    /// For example, a hold seen at 250 ms opens the menu, and the next call at 320 ms switches
    /// mode.
    /// </summary>
    private void CheckDecorationModeActivation() {
        if (CharacterManager.Instance.IsCharacterBusy()) {
            return;
        }

        CharacterManager.Instance.character.GetComponent<PlayerController>().InteruptCharacter();

        if (GameManager.Instance.GameState == GameStateKeys.Normal) {
            if (this.touchDuration > DECORATION_INTERACTION_TIMER && this.dragMenuUI == null) {
                this.AddDecorationDragMenu();
            }
            else if (this.touchDuration > DECORATION_DRAG_TIMER) {
                if (this.IsTouchedOverDecoration(this.currentTouch)) {
                    GameManager.Instance.ChangeGameState(GameStateKeys.Decoration);
                    this.SendFsmEvent("AddMenu");
                    this.RemoveDecorationDragMenu();

                    SoundManager.Instance.PlaySound("sfx_decorationitem_edit_pop");
                } else {
                    this.ResetTouchTimer();
                }
            }
        } else if (GameManager.Instance.GameState == GameStateKeys.Decoration) {
            // In decoration mode a slide past 50 units within 12 ms pans the camera, and holds of
            // at least 60 ms send AddMenu to the FSM.
            if (this.touchDuration < 12.0f && this.slideDistance > DECORATION_DISCARD_SLIDELIMIT) {
                this.SlideCamera();
            } else if (this.touchDuration >= 60.0f) {
                this.SendFsmEvent("AddMenu");
            }
        }

        // Whatever the branches above did, a slide past 50 units ends in a camera slide.
        if (this.slideDistance > DECORATION_DISCARD_SLIDELIMIT) {
            this.SlideCamera();
        }
    }

    /// <summary>
    /// Branch order: an unfinished DIY item shows its pop-up first, then interactive items (repair
    /// pop-up when broken, interaction on a short tap), then a floor tap without sliding moves the
    /// character. Without an edit menu only, interactive items take the second branch.
    /// </summary>
    private void DecorationItemClicked() {
        this.RemoveDecorationDragMenu();
        bool isDecorationEditMenuFind = this.FindDecorationEditMenu();

        // Defaults to panning the camera; handlers that consume the tap clear it.
        this.slideCamera = true;

        if (this.decorationDetails.IsDoItYourselfItem && !this.isDIYComplete) {
            this.ShowDIYPopUp();
        } else if (this.decorationDetails.IsInteractive && !isDecorationEditMenuFind) {
            if (this.gameObject.GetComponent<DecorationDurability>().IsBroken()) {
                this.ShowRepairPopUp();
            } else if (this.touchDuration < DECORATION_INTERACTION_TIMER) {
                this.DecorationItemClickedForInteraction();
            }
        } else if (this.decorationDetails.Type == DecorationType.FloorDecoration && this.slideDistance < DECORATION_DISCARD_SLIDELIMIT) {
            this.FloorClickedForCharacterMove();
        }

        if (this.slideCamera) {
            this.SlideCamera();
        }
    }

    /// <summary>
    /// The target y puts the box bottom on the line: line y minus center.y plus half the height.
    /// For example, line at 2 with center.y 0.5 and size.y 1 gives 2.
    /// </summary>
    private void PrepareDecorationFall(GameObject nearestLine) {
        BoxCollider boxCollider = this.gameObject.GetComponent<BoxCollider>();
        Vector3 pos = new Vector3(this.transform.position.x, nearestLine.transform.position.y - boxCollider.center.y + boxCollider.size.y * 0.5f, this.transform.position.z);

        // An item below the line or within 0.2 of it is placed at once; one higher above animates
        // down through DecorationFallAction.
        if (this.transform.position.y < nearestLine.transform.position.y || Mathf.Abs(this.transform.position.y - nearestLine.transform.position.y) <= this.DECORATION_SNAP_DISTANCE) {
            this.transform.position = pos;
            this.UpdateDecorationEditMenu();
        } else {
            this.StartCoroutine(this.DecorationFallAction(pos));
        }
    }

    private void SendFsmEvent(string eventName) {
        if (this.DecorationFsm != null) {
            this.DecorationFsm.SendEvent(eventName);
        }
    }

    /// <summary>
    /// Prefers a slot: for attachable items, the highest visible slot below that fully contains the
    /// item is chosen if its host accepts it. Otherwise the item rests on the nearest decor line.
    /// </summary>
    private void SnapToNearestAvailablePosition() {
        GameObject nearestLine = this.FindNearestDecorLinePosition();

        if (nearestLine != null) {
            GameObject highestSlot = null;

            if (this.gameObject.GetComponent<DecorationAttachable>() != null) {
                highestSlot = this.FindHighestSlotBetweenPositions(this.transform.position);
            }

            if (this.IsSlotContainerAvailable(highestSlot)) {
                this.AttachDecorationToSlot(highestSlot);
            } else {
                this.PrepareDecorationFall(nearestLine);
            }
        }
    }

    public void ShowDIYPopUp() {
        // Logs the touch as a business action before opening the pop-up, which receives this
        // controller.
        LogManager.Instance.logAction((int)BusinessLogTypes.VISITORTOUCHEDTRIALDECORATIONITEM, this.decorationId);

        PopUpManager.Instance.CreatePopUp(
                nameof(DoItYourselfInformationPopUp),
                new PopUpMeta {
                    AutoHideUi = false,
                    Data = new DoItYourselfInformationPopUp.PopUpData {
                        DecorController = this,
                    }
                });
    }

    /// <summary>
    /// Interrupts the character unless it is already moving to a decoration. Use is allowed in
    /// visit mode or at the required level. A successful interaction sets PlayingAnimation;
    /// otherwise a visitor touching a skill item sees a restriction tween, and anyone else sees the
    /// camera move to the character.
    /// </summary>
    private void DecorationItemClickedForInteraction() {
        if (!CharacterManager.Instance.CompareState("MoveToDecoration")) {
            CharacterManager.Instance.character.GetComponent<PlayerController>().InteruptCharacter();
        }

        if (this.isVisitMode || this.decorationDetails.ItemInfo.GetRequiredLevel() <= LevelManager.Instance.Level) {
            if (this.gameObject.GetComponent<InteractiveDecorationItem>().InteractWithItem(this.decorationDetails)) {
                this.ChangeItemState(DecorationItemState.PlayingAnimation);
            }
            else if (this.isVisitMode && this.decorationDetails.IsSkillItem()) {
                TweenHelper.CreateTween().SetDuration(3f).SetLocalizationKey("ui.tween.restrict.skillitem");
            }
            else {
                this.cameraController.TweenToPosition(CharacterManager.Instance.character.transform.position,
                                                      CameraScrollController.ScreenPosition.Center);
            }

            // The tap was handled here, so DecorationItemClicked does not pan the camera.
            this.slideCamera = false;
        }
        else {
            // Below the required level, a confirmation pop-up shows the level substituted into the
            // localized description.
            ConfirmationPopUp.CreatePopUp("ui.popup.decorationusenotenoughlevel.title",
                                          LocalizationManager.Instance.GetLocalizedString("ui.popup.decorationusenotenoughlevel.description",
                                                                                          "levelrequirement", this.decorationDetails.ItemInfo.GetRequiredLevel().ToString()),
                                          "ui.popup.decorationusenotenoughlevel.okbutton.label", null, string.Empty);
        }
    }

    /// <summary>
    /// Requires floor to be set; it hands the tap position to the floor's CharacterMoveController.
    /// </summary>
    private void FloorClickedForCharacterMove() {
        this.floor.GetComponent<CharacterMoveController>().MoveCharacter(this.currentTouch);
        this.slideCamera = false;
    }

    /// <summary>
    /// Visitors cannot open the repair pop-up.
    /// </summary>
    private void ShowRepairPopUp() {
        if (!this.isVisitMode) {
            PopUpManager.Instance.CreatePopUp(
                    nameof(RepairPopUp),
                    new PopUpMeta {
                        Data = new RepairPopUp.PopUpData {
                            TargetGameObject = this.gameObject,
                        }
                    });
        }
    }

    /// <summary>
    /// By default switches to DiscardInteraction so the rest of the touch only pans the camera;
    /// callers already in that state pass false. It also removes any drag menu.
    /// </summary>
    private void SlideCamera(bool changeState = true) {
        if (changeState) {
            this.ChangeItemState(DecorationItemState.DiscardInteraction);
        }

        this.RemoveDecorationDragMenu();
        this.cameraController.SlideCamera(this.currentTouch, false, 0.0f);
    }

    public void ChangeItemState(DecorationItemState newState) {
        this.itemState = newState;
    }

    /// <summary>
    /// When returning an owned item to storage, each controller in the hierarchy (this one and any
    /// attached children) is stored and reported to the task tracker. Touch is re-enabled before
    /// destroying because DecorationFallAction disables it.
    /// </summary>
    public void DestroyDecoration(bool addToStorage) {
        if (addToStorage && !this.isTrialDecoration) {
            DecorationItemController[] temps = this.gameObject.GetComponentsInChildren<DecorationItemController>();
            foreach (DecorationItemController item in temps) {
                StorageManager.Instance.AddElementToStorage(item.gameObject);

                TaskTraceService.Instance.DataInputForActiveTask(TaskTypes.PLACE_NUMBER_DEGREE_DECORATION_ITEM_STORE, new string[] { "DecorativeItem", item.decorationDetails.ItemInfo.Name } );
            }
        }

        TouchManager.Instance.EnableTouch(true);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// The slot's parent is the host decoration; the overlap is removed in both directions so
    /// attaching leaves neither item marked invalid.
    /// </summary>
    public void RemoveCollisionForAttachedDecoration(GameObject slot) {
        if (slot == null) {
            LogManager.Instance.logError("Slot cannot be null", LogPriority.NORMAL, "DecorationItemController", "RemoveCollisionForAttachedDecoration");
            return;
        }

        this.collisions.Remove(slot.transform.parent.GetComponent<Collider>());
        slot.transform.parent.gameObject.GetComponent<DecorationItemController>().collisions.Remove(this.gameObject.GetComponent<Collider>());
    }

    public void ResetLastPosition() {
        this.lastPosition = Vector3.zero;
    }

    public void ReturnToIdleState() {
        this.ChangeItemState(DecorationItemState.Normal);
    }

    /// <summary>
    /// Commits the positions, then resolves the item: a valid trial item is bought, an invalid
    /// trial item is destroyed without storage, an invalid owned item goes back to storage, and a
    /// valid owned item stays.
    /// </summary>
    public void SaveDecoration() {
        this.CheckIsValidPosition();
        this.UpdateLastPosition();

        if (this.decorationDetails.IsAttachable) {
            this.gameObject.GetComponent<DecorationAttachable>().PlaceDecoration();
        }

        if (this.isValidPosition && this.isTrialDecoration) {
            this.BuyDecorationItem();
        } else if (!this.isValidPosition) {
            if (this.isTrialDecoration) {
                this.DestroyDecoration(false);
            } else {
                this.DestroyDecoration(true);
            }
        }
    }

    /// <summary>
    /// Wall items sit at the wall's y, in front of it by the wall's scaled depth plus half their
    /// own scaled depth. For example, wall z 10, wall depth 1, item depth 0.4 at scale 1 gives z
    /// 8.8. Other items rest on the nearest line and take its z.
    /// </summary>
    public void SetInitialPosition() {
        GameObject nearestLine = this.FindNearestDecorLinePosition();
        BoxCollider boxCollider = this.gameObject.GetComponent<BoxCollider>();

        if (this.decorationDetails.Type == DecorationType.WallDecoration) {
            this.transform.position = new Vector3(this.transform.position.x, this.wall.transform.position.y, this.wall.transform.position.z - this.wall.GetComponent<BoxCollider>().size.z * 1.0f * this.wall.transform.localScale.z - boxCollider.size.z * 0.5f * this.transform.localScale.z);
        } else {
            this.transform.position = new Vector3(this.transform.position.x, nearestLine.transform.position.y - this.gameObject.GetComponent<BoxCollider>().center.y + this.gameObject.GetComponent<BoxCollider>().size.y * 0.5f, nearestLine.transform.position.z);
        }

        this.initialPosition = this.transform.position;
    }

    /// <summary>
    /// Null arguments fall back to HouseManager's floor and wallpaper generators; a field stays
    /// null when no generator exists.
    /// </summary>
    public void UpdateFloorAndWall(GameObject floorGO = null, GameObject wallGO = null) {
        if (floorGO == null) {
            BackgroundGenerator floor = HouseManager.Instance.GetBackgroundGenerator(TiledItemType.FloorTile);
            if (floor != null) {
                floorGO = floor.gameObject;
            }
        }

        if (wallGO == null) {
            BackgroundGenerator wall = HouseManager.Instance.GetBackgroundGenerator(TiledItemType.WallPaper);
            if (wall != null) {
                wallGO = wall.gameObject;
            }
        }

        this.floor = floorGO;
        this.wall = wallGO;
    }

    private GameObject wall;

    /// <summary>
    /// Puts the item into DragMode. For an owned item, any item the edit menu was already linked to
    /// is committed first. For a trial item the active decoration UI is destroyed instead.
    /// </summary>
    public void AddDecorationEditMenu(bool isFromDecorMenu) {
        this.ChangeItemState(DecorationItemState.DragMode);
        this.isFromDecorationMenu = isFromDecorMenu;
        this.FindDecorationEditMenu();

        if (!this.isTrialDecoration) {
            if (this.editMenuUI != null && this.editMenuUI.relatedDecorItem != null) {
                this.editMenuUI.relatedDecorItem.GetComponent<DecorationItemController>().PlaceGameObject();
            }
        } else {
            Util.SafetyDestroyImmediate(DecorationUI.activeDecorationUI);
        }

        // With no menu found, one is instantiated from Resources; if the prefab is missing, the
        // item stays in DragMode without a menu.
        if (this.editMenuUI == null) {
            GameObject editMenuPrefab = Resources.Load<GameObject>("Prefabs/Menu/Decoration/DecorationItemEditMenu");
            if (editMenuPrefab == null) {
                return;
            }
            GameObject editMenu = Instantiate(editMenuPrefab);
            this.editMenuUI = editMenu.GetComponent<DecorationUI>();
            this.editMenuUI.isTrialDecoration = this.isTrialDecoration;
        }

        this.editMenuUI.relatedDecorItem = this.gameObject;
        this.editMenuUI.RefreshMenu();
    }

    /// <summary>
    /// Looks up the store or decoration UI only when none is cached, unless force is set; returns
    /// whether a menu is available.
    /// </summary>
    private bool FindDecorationEditMenu(bool force = false) {
        if (this.editMenuUI == null || force) {
            this.editMenuUI = this.isFromDecorationMenu ? DecorationUI.activeStoreUI : DecorationUI.activeDecorationUI;
        }

        return this.editMenuUI != null;
    }

    private void UpdateDecorationEditMenu() {
        if (this.FindDecorationEditMenu()) {
            this.editMenuUI.UpdatePosition();
        }
    }

    /// <summary>
    /// Spawns the drag menu linked to this item and plays the squeeze animation.
    /// </summary>
    private void AddDecorationDragMenu() {
        GameObject dragMenu = MenuPrefabs.DecorationDragMenu();
        this.dragMenuUI = dragMenu.GetComponent<DecorationDragMenuUI>();
        this.dragMenuUI.relatedDecorItem = this.gameObject;
        this.gameObject.GetComponent<Animator>().SetTrigger("SqueezeAnimation");
    }

    /// <summary>
    /// After DestroyImmediate the field compares equal to null through Unity's == overload, so
    /// CheckDecorationModeActivation can open a new menu later.
    /// </summary>
    private void RemoveDecorationDragMenu() {
        if (this.dragMenuUI != null) {
            DestroyImmediate(this.dragMenuUI.gameObject);
        }
    }

    /// <summary>
    /// Follows the finger's y but keeps the item's half-height inside the wall bounds. For example,
    /// wall 0 to 5 with item height 1: y 0.2 becomes 0.5, and y 4.8 becomes 4.5.
    /// </summary>
    private static Vector3 UpdateWallDecorationPosition(Vector3 worldPos, BoxCollider decorBoxCollider, BoxCollider wallBoxCollider, Vector3 nextPosition) {
        nextPosition.y = worldPos.y;
        if (nextPosition.y - decorBoxCollider.size.y * 0.5f < wallBoxCollider.bounds.min.y) {
            nextPosition.y = wallBoxCollider.bounds.min.y + decorBoxCollider.size.y * 0.5f;
        } else if (nextPosition.y + decorBoxCollider.size.y * 0.5f > wallBoxCollider.bounds.max.y) {
            nextPosition.y = wallBoxCollider.bounds.max.y - decorBoxCollider.size.y * 0.5f;
        }
        return nextPosition;
    }

    /// <summary>
    /// Deducts the price, clears the trial flag and reports the purchase to the task tracker.
    /// Category and room names are joined with hyphens, so "Kitchen" and "Modern" give
    /// "Kitchen-Modern".
    /// </summary>
    private void BuyDecorationItem() {
        InventoryManager.Instance.DecreaseInventoryItem(this.decorationDetails.ItemInfo.Price, (int)BusinessLogTypes.STOREITEMPURCHASED, this.decorationId);

        this.isTrialDecoration = false;
        SoundManager.Instance.PlaySound("sfx_decorationitem_buy");

        if (this.decorationDetails.ItemInfo.Price.CurrencyType == CurrencyTypes.GOLD) {
            TaskTraceService.Instance.DataInputForActiveTask(TaskTypes.GOLD_SPENT_ON_STORE,
                                                             new string[] {
                                                                 "StoreName", "store.decoration",
                                                                 "Amount", this.decorationDetails.ItemInfo.Price.Amount.ToString()
                                                             });
        }

        TraceService.Instance.Trace(TraceableActionTypes.ITEM_BOUGHT, "ItemType", "DecorationItem", "ItemName", this.decorationDetails.ItemInfo.Name);
        TaskTraceService.Instance.DataInputForActiveTask(TaskTypes.PLACE_DECORATIVE_ITEM_TO_HOME, new string[] { "DecorativeItem", this.decorationDetails.ItemInfo.Name } );

        List<Filter> categoryNameFilterList = this.decorationDetails.Filters.FindAll(f => f.Type == FilterType.CategoryName);
        var categoryNames = new string[categoryNameFilterList.Count];
        for (int i = 0; i < categoryNameFilterList.Count; i++) {
            categoryNames[i] = categoryNameFilterList[i].Value;
        }

        TaskTraceService.Instance.DataInputForActiveTask(TaskTypes.PLACE_CATEGORY_DECORATIVE_ITEM_TO_HOME, new string[] { "CategoryName", string.Join("-", categoryNames) });
        categoryNameFilterList.Clear();

        List<Filter> roomNameFilterList = this.decorationDetails.Filters.FindAll(f => f.Type == FilterType.RoomName);
        var roomNames = new string[roomNameFilterList.Count];
        for (int i = 0; i < roomNameFilterList.Count; i++) {
            roomNames[i] = roomNameFilterList[i].Value;
        }

        TaskTraceService.Instance.DataInputForActiveTask(TaskTypes.PLACE_ROOM_DECORATIVE_ITEM_TO_HOME, new string[] { "RoomName", string.Join("-", roomNames) });

        // DIY items get no home-value drop; other items get one worth their price converted to
        // gold.
        if (!this.decorationDetails.IsDoItYourselfItem) {
            UIDropFactory.CreateHomeValueDrop(ScoreType.DecorationValue,
                                              InventoryManager.Instance.ConvertCurrency(this.decorationDetails.ItemInfo.Price, CurrencyTypes.GOLD).Amount,
                                              (int)BusinessLogTypes.STOREITEMPURCHASED, this.decorationId, this.transform.position);
        }

        LogManager.Instance.logAction((int)BusinessLogTypes.STOREITEMPURCHASED, this.decorationId);
        HouseManager.Instance.AddOwnedDecoration(this.decorationDetails.ItemInfo.Id, this.generatedId, (int)BusinessLogTypes.STOREITEMPURCHASED);

        // Experience is the gold-converted price times the game setting, rounded up; for example,
        // 150 gold at 0.1 gives 15. The reward is thrown in a random up, back and sideways
        // direction normalized to length 180.
        int experienceReward = Mathf.CeilToInt(InventoryManager.Instance.ConvertCurrency(this.decorationDetails.ItemInfo.Price,
                                               CurrencyTypes.GOLD).Amount * GameManager.Instance.GetGameSettingFloat("DecorationExperienceRewardCoefficient"));
        UIDropFactory.ThrowReward(new RewardData((int)RewardType.Experience, 0, experienceReward), (int)BusinessLogTypes.STOREITEMPURCHASED,
                                  this.decorationId, this.transform.position,
                                  ((Vector3.up * Random.Range(6f, 8f) + Vector3.back * Random.Range(2f, 3f) + Vector3.left * Random.Range(-2f, 2f)).normalized * 180f),
                                  Vector2.one * DECORATION_INTERACTION_TIMER);
    }

    /// <summary>
    /// Always writes nextPosition to the transform. When the item crosses a room edge, x is clamped
    /// to the wall edge inside a 0.35 margin, on the side given by the sign of worldPos.x. For
    /// example, wall x -10 to 10 with item extents 1 and x 9.8 gives 8.65.
    /// </summary>
    private void CheckAndValidatePosition(Vector3 worldPos, BoxCollider decorBoxCollider, BoxCollider wallBoxCollider, Vector3 nextPosition) {
        if (!this.CheckRoomLimits(wallBoxCollider, decorBoxCollider, worldPos)) {
            if (worldPos.x > 0)
                nextPosition.x = (wallBoxCollider.bounds.center + wallBoxCollider.bounds.extents - decorBoxCollider.bounds.extents).x - 0.35f;
            else
                nextPosition.x = (wallBoxCollider.bounds.center - wallBoxCollider.bounds.extents + decorBoxCollider.bounds.extents).x + 0.35f;
        }

        this.transform.position = nextPosition;
    }

    /// <summary>
    /// False when the item's half-width, taken from the unscaled collider size, reaches into the
    /// 0.35 margin on either side of the wall bounds.
    /// </summary>
    private bool CheckRoomLimits(BoxCollider wallBoxCollider, BoxCollider decorBoxCollider, Vector3 position) {
        if (wallBoxCollider.bounds.max.x - 0.35f < position.x + decorBoxCollider.size.x * 0.5f ||
            wallBoxCollider.bounds.min.x + 0.35f > position.x - decorBoxCollider.size.x * 0.5f) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only clears the flag; the material and OK button are left as they were.
    /// </summary>
    private void ClearHighlight() {
        this.isValidPosition = false;
    }

    /// <summary>
    /// For each visible host slot lower than the item, temporarily moves the item down to that
    /// slot's y. It tests full containment there, keeps the highest match, and then restores the
    /// original position.
    /// </summary>
    private GameObject FindHighestSlotBetweenPositions(Vector3 currentPosition) {
        GameObject[] slots = GameObject.FindGameObjectsWithTag("Slot");
        GameObject highest = null;

        foreach (GameObject slot in slots) {
            if (slot.transform.parent.GetComponent<Renderer>().isVisible) {
                if (slot.transform.position.y < this.transform.position.y) {
                    this.transform.SetPositionY(slot.transform.position.y);

                    if (slot.GetComponent<BoxCollider>().ContainsBoxCollider(this.transform.GetComponent<BoxCollider>(), 1f) &&
                        (highest == null || slot.transform.position.y > highest.transform.position.y)) {
                        highest = slot;
                    }
                    this.transform.SetPositionY(currentPosition.y);
                }
            }
        }
        this.transform.position = currentPosition;
        return highest;
    }

    /// <summary>
    /// Keeps the line closest in y; on a tie the later element wins, because the comparison is
    /// strict.
    /// </summary>
    private GameObject FindNearestDecorLinePosition() {
        return this.decorLines.Aggregate((x, y) =>
                                         Mathf.Abs(x.transform.position.y - this.transform.position.y) < Mathf.Abs(y.transform.position.y - this.transform.position.y) ? x : y);
    }

    /// <summary>
    /// Tween duration is the height drop in seconds, for example 3 units takes 3 s, with a bounce
    /// ease. Touch and NGUI input stay disabled until the loop sees localPosition equal to the
    /// target.
    /// </summary>
    System.Collections.IEnumerator DecorationFallAction(Vector3 fallPosition) {
        TweenPosition.Begin(gameObject, (transform.position.y - fallPosition.y) / 1f, fallPosition).method = UITweener.Method.BounceIn;

        TouchManager.Instance.EnableTouch(false);
        Util.NguiEnableTouch(false);

        while (true) {
            this.UpdateDecorationEditMenu();
            this.CheckIsValidPosition();

            if (this.shadow != null) {
                this.shadow.UpdateShadow();
            }

            if (this.transform.localPosition == fallPosition) {
                break;
            }

            yield return new WaitForEndOfFrame();
        }

        this.CheckIsValidPosition();
        Util.NguiEnableTouch(true);
        TouchManager.Instance.EnableTouch(true);

        yield return null;
    }

    /// <summary>
    /// Converts the touch into a world point at the item's depth, lets the camera scroll at screen
    /// edges, moves the item, then notifies the FSM.
    /// </summary>
    private void Drag() {
        this.currentTouchPosition.z = this.transform.position.z - Camera.main.transform.position.z;
        this.currentTouchPosition.x = this.currentTouch.position.x;
        this.currentTouchPosition.y = this.currentTouch.position.y;

        this.currentWorldPosition = Camera.main.ScreenToWorldPoint(this.currentTouchPosition);

        this.cameraController.IsPositionOnCameraEdge(this.gameObject, this.currentWorldPosition, this.currentTouch);

        this.UpdateDecorationPosition(this.currentWorldPosition);
        this.UpdateDecorationEditMenu();

        this.DecorationFsm.SendEvent("DraggingFinished");
    }

    /// <summary>
    /// Milliseconds since ResetTouchTimer, using realtime so it is not affected by time scale.
    /// </summary>
    private float GetTouchDuration() {
        return ((Time.realtimeSinceStartup * 1000f) - this.touchBeginTime);
    }

    /// <summary>
    /// Sets the validity flag, then the matching material and the ribbon's OK button for this item.
    /// </summary>
    private void HighlightSelected(bool highlight) {
        this.isValidPosition = false;

        if (highlight) {
            this.isValidPosition = true;
        }

        this.RefreshMaterialShader(this.isValidPosition);

        if (this.decorModeRibbon != null) {
            this.decorModeRibbon.EnableOkButton(this, this.isValidPosition);
        }
    }

    private bool IsDecorationAttached() {
        bool isAttached = false;
        DecorationAttachable attachable = this.gameObject.GetComponent<DecorationAttachable>();

        if (attachable != null) {
            isAttached = attachable.isAttached;
        }

        return isAttached;
    }

    /// <summary>
    /// GetComponentInChildren checks the slot's parent first, so the host decoration is found. It
    /// is available unless it is an unfinished DIY item; a null slot gives false.
    /// </summary>
    private bool IsSlotContainerAvailable(GameObject slot) {
        bool isAvailable = false;
        if (slot != null) {
            DecorationItemController parentSlot = slot.transform.parent.gameObject.GetComponentInChildren<DecorationItemController>();
            if (parentSlot != null) {
                if (!parentSlot.decorationDetails.IsDoItYourselfItem || parentSlot.isDIYComplete) {
                    isAvailable = true;
                }
            }
        }

        return isAvailable;
    }

    /// <summary>
    /// Raycasts only against this item's own collider, up to 100 units from the camera.
    /// </summary>
    private bool IsTouchedOverDecoration(Touch touch) {
        bool isTouched = false;
        RaycastHit hit;
        Ray rayMain = Camera.main.ScreenPointToRay(touch.position);

        if (this.gameObject.GetComponent<Collider>().Raycast(rayMain, out hit, 100f)) {
            isTouched = true;
        }

        return isTouched;
    }

    /// <summary>
    /// Commits positions like SaveDecoration but never buys or destroys, and leaves the validity
    /// flag false.
    /// </summary>
    private void PlaceGameObject() {
        this.CheckIsValidPosition();
        this.UpdateLastPosition();

        if (this.decorationDetails.IsAttachable) {
            this.gameObject.GetComponent<DecorationAttachable>().PlaceDecoration();
        }

        this.ClearHighlight();
    }

    /// <summary>
    /// With cheats active, selects this item in a helper menu if one exists in the scene.
    /// </summary>
    private void PrepareDecorationHelperCheat() {
        if (GameManager.Instance.IsCheatActive) {
            DecorationItemHelperMenu decorationItemHelperMenu = GameObject.FindObjectOfType<DecorationItemHelperMenu>();

            if (decorationItemHelperMenu != null) {
                decorationItemHelperMenu.SetSelectedDecoration(this);
            }
        }
    }

    /// <summary>
    /// A valid position restores the normal material, or lets DecorationDurability choose the image
    /// for interactive items. An invalid one switches to the transparent shader with the red tint.
    /// </summary>
    private void RefreshMaterialShader(bool isValidPos) {
        Renderer rendererGO = this.gameObject.GetComponent<Renderer>();

        if (isValidPos) {
            if (this.decorationDetails.IsInteractive) {
                this.gameObject.GetComponent<DecorationDurability>().CheckDecorationImage(matInfo);
            } else {
                rendererGO.material.PrepareMaterial(matInfo, true);
            }
        } else {
            rendererGO.material.shader = MaterialUtil.GetMaterialShader(ShaderType.TransparentZWrite);
            rendererGO.material.SetColor("_Color", this.collisionColorRed);
        }
    }

    private void ResetTouchTimer() {
        this.touchBeginTime = Time.realtimeSinceStartup * 1000f;
    }

    /// <summary>
    /// The layer follows the decoration type, with Decorations as the default for Normal items.
    /// </summary>
    private void SetTagAndLayer() {
        string layerName = "Decorations";
        if (this.decorationDetails.Type == DecorationType.FloorDecoration) {
            layerName = "FloorDecorations";
        } else if (this.decorationDetails.Type == DecorationType.WallDecoration) {
            layerName = "WallDecorations";
        }

        this.transform.tag = "Decoration";
        this.gameObject.layer = LayerMask.NameToLayer(layerName);
    }

    /// <summary>
    /// An available slot takes priority over free movement. Otherwise x follows the finger, the
    /// type-specific helper sets the other axis, and the x room limit is applied last. Floor and
    /// wall must be set here.
    /// </summary>
    private void UpdateDecorationPosition(Vector3 worldPos) {
        BoxCollider decorBoxCollider = this.gameObject.GetComponent<BoxCollider>();

        if (decorBoxCollider == null) {
            return;
        }

        if (IsSlotContainerAvailable(this.nearestSlot)) {
            this.gameObject.GetComponent<DecorationAttachable>().AttachDecoration(this.nearestSlot, worldPos);
        } else {
            BoxCollider floorBoxCollider = this.floor.GetComponent<BoxCollider>();
            BoxCollider wallBoxCollider = this.wall.GetComponent<BoxCollider>();
            Vector3 nextPosition = this.transform.position;

            nextPosition.x = worldPos.x;
            if (this.decorationDetails.Type == DecorationType.FloorDecoration) {
                nextPosition = UpdateFloorDecorationPosition(decorBoxCollider, floorBoxCollider, nextPosition);
            } else if (this.decorationDetails.Type == DecorationType.WallDecoration) {
                nextPosition = UpdateWallDecorationPosition(worldPos, decorBoxCollider, wallBoxCollider, nextPosition);
            } else if (this.decorationDetails.Type == DecorationType.Normal) {
                nextPosition = this.UpdateNormalDecorationPosition(worldPos, decorBoxCollider, nextPosition);
            }
            this.CheckAndValidatePosition(worldPos, decorBoxCollider, wallBoxCollider, nextPosition);
        }

        if (this.shadow != null) {
            this.shadow.UpdateShadow();
        }

        this.CheckIsValidPosition();
    }

    /// <summary>
    /// Takes z from where the touch ray hits the floor. The move is rejected when it would push the
    /// item further past the floor's far or near edge. For example, an item already beyond max.z
    /// cannot move deeper but can still come forward.
    /// </summary>
    private Vector3 UpdateFloorDecorationPosition(BoxCollider decorBoxCollider, BoxCollider floorBoxCollider, Vector3 nextPosition) {
        float currentPositionZ = this.transform.position.z;
        Ray rayDown = Camera.main.ScreenPointToRay(this.currentTouch.position);
        RaycastHit hit;

        if (floorBoxCollider.Raycast(rayDown, out hit, 100.0f)) {
            currentPositionZ = hit.point.z;
            if ((this.transform.position.z - currentPositionZ < 0 && floorBoxCollider.bounds.max.z < decorBoxCollider.bounds.max.z) ||
                (this.transform.position.z - currentPositionZ > 0 && floorBoxCollider.bounds.min.z > decorBoxCollider.bounds.min.z)) {
                currentPositionZ = this.transform.position.z;
            }
        }
        nextPosition.z = currentPositionZ;
        return nextPosition;
    }

    /// <summary>
    /// Records the position of this item and each decoration under it, so attached items are
    /// included.
    /// </summary>
    private void UpdateLastPosition() {
        DecorationItemController[] temps = this.gameObject.GetComponentsInChildren<DecorationItemController>();
        foreach (DecorationItemController item in temps) {
            item.lastPosition = item.transform.position;
        }
    }

    /// <summary>
    /// An attached item is detached and keeps its current position for this frame. Otherwise y
    /// follows the finger, but the box bottom may not drop below the nearest decor line.
    /// </summary>
    private Vector3 UpdateNormalDecorationPosition(Vector3 worldPos, BoxCollider decorBoxCollider, Vector3 nextPosition) {
        if (this.decorationDetails != null &&
            this.decorationDetails.IsAttachable && this.gameObject.GetComponent<DecorationAttachable>().isAttached) {
            this.gameObject.GetComponent<DecorationAttachable>().DetachDecoration();
            nextPosition = this.transform.position;
        } else {
            GameObject nearestLine = this.FindNearestDecorLinePosition();
            nextPosition.y = worldPos.y - decorBoxCollider.center.y + decorBoxCollider.size.y * 0.5f;
            if (nextPosition.y - this.gameObject.GetComponent<BoxCollider>().size.y * 0.5f < nearestLine.transform.position.y) {
                nextPosition.y = nearestLine.transform.position.y - decorBoxCollider.center.y + decorBoxCollider.size.y * 0.5f;
            }
        }
        return nextPosition;
    }
}
