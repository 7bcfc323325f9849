using System.Collections;
using System.Collections.Generic;
using FluxCore;
using Pathfinding.RVO;
using UnityEngine;

/// <summary>
/// Touch-driven character. It is dragged while selected, walks through the RVO agent at its spawn
/// height and depth, and reports state changes to the "CharacterFSM" PlayMaker FSM.
/// </summary>
public class PlayerControllerRVO : TouchReceiver
{
    public Shadow shadow;
    protected bool IsReady;
    protected bool IsSelected;
    private GameObject floor;
    private GameObject placeholderAgent;
    private PlayMakerFSM playerFSM;
    private RVOAgent rvoAgent;
    private RVOController rvoController;
    private Vector3 spawnPosition;
    private GameObject targetCircle;

    /// <summary>
    /// A null item always counts as not enough energy. A non-null item must have a
    /// DecorationItemController.
    /// </summary>
    public void CheckEnergy(GameObject interactiveItem)
    {
        // Conditional event evaluation, if there is enought enery to use interactive items
        if (interactiveItem != null &&
            interactiveItem.GetComponent<DecorationItemController>()
                .decorationDetails.GetActionParameter()
                .EnergyCost <= ManagerBase<ScoreManager>.Instance.GetScoreDetails(ScoreType.Energy).CurrentValue)
        {
            playerFSM.SendEvent("EnoughEnergy");
        }
        else
        {
            playerFSM.SendEvent("NotEnoughEnergy");
        }
    }

    /// <summary>
    /// Screen depth is the z distance from the camera to the character, so the touch maps onto the
    /// character's own plane.
    /// </summary>
    public void DragCharacter(Touch touch)
    {
        //record the mouse position in word space
        var worldPos = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y,
            transform.position.z - Camera.main.transform.position.z));
        //function to check if mouse position on the edge of the camera
        Camera.main.GetComponent<CameraScrollController>().IsPositionOnCameraEdge(gameObject, worldPos, touch);
        // The floor is looked up on every drag. The character is kept no lower than the floor
        // collider's top, e.g. a floor at y 0 with height 2 gives a minimum y of 1.
        floor = GameObject.FindGameObjectWithTag("Floor");
        var floorHeight = floor.transform.position.y + floor.GetComponent<Collider>().bounds.size.y*0.5f;
        if (worldPos.y < floorHeight)
        {
            worldPos.y = floorHeight;
        }
        // z is kept, so dragging never changes the character's depth.
        transform.position = new Vector3(worldPos.x, worldPos.y, transform.position.z);
        //if the player is the spot available for drop check the shadow
        if (shadow != null)
        {
            shadow.UpdateShadow();
        }
    }

    /// <summary>
    /// IsReady is set first so the next touch can select the character again.
    /// </summary>
    public void MoveActionFinished()
    {
        //When move action is finished, play idle animation and go back to the spot available state
        IsReady = true;
        RemovePlayerCircle();
        //play the spot is available animation
        playerFSM.SendEvent("CharacterReady");
        //Turn character to face the camera
        RotatePlayerToTarget(Camera.main.transform.position);
        PlayAnimation("idle_default");
    }


    /// <summary>
    /// x is kept from the drop point, while y and z go back to the spawn values.
    /// </summary>
    public void MoveToFloor()
    {
        //After the player taken off the popup windows we play the falling animation to get player back to the original position
        var destination = new Vector3(transform.position.x, spawnPosition.y, spawnPosition.z);
        // The coroutine places the character at once and yields a single frame; there is no fall
        // over time.
        StartCoroutine(PlayerFallAction(destination));
    }

    public void MoveToPosition(Vector3 worldPos)
    {
        //When player is clicked or choose to engage with a interactive item
        //stop the player go back to the spot available case
        IsReady = false;
        //When moving the player we keep it at its spawn height and depth
        var destination = new Vector3(worldPos.x, spawnPosition.y, spawnPosition.z);
        //trigger the RVO action to move the player toward the click position
        rvoAgent.MoveToTarget(destination,
            MoveActionFinished);
        // Starts after MoveToTarget; MoveActionFinished replaces it with idle on arrival.
        PlayAnimation("walk_basic_right");
    }

    public void PlayAnimation(string animName)
    {
        //Play Character animation 
        var DynamicAnimationController = gameObject.GetComponent<DynamicAnimationController>();
        if (DynamicAnimationController != null)
        {
            DynamicAnimationController.PlayAnimation(animName);
        }
    }

    //This function is to prepare the configurations when player is grabbed. 
    //When open = true, we will disable rvoController, to prevent player walk on the floor
    //and move the rvo placeholder the player's current position.
    public void PrepareUiCharacter(bool isOpen)
    {
        if (isOpen)
        {
            rvoController.enabled = false;
            placeholderAgent.transform.position = transform.position;
        }
        else
        {
            // Vector3.zero is the placeholder's parked position, the same one set in Start.
            placeholderAgent.transform.position = Vector3.zero;//move it away from player
            PlayAnimation("idle_default");
            rvoController.enabled = true;
        }
    }

    public void StopMoveToPosition()
    {
        // Pathfinding.RVO is still using a TargetPosition stored in RVOAgent prior to this call.
        // Calling MoveToPosition again with a TargetPosition approximately at its current position will cause the stop position to be off.
        rvoAgent.MoveToTarget(transform.position,
            MoveActionFinished);
    }

    /// <summary>
    /// The prefab is loaded on every call but instantiated only once; later calls just move the
    /// existing circle.
    /// </summary>
    private void AddTargetCircle(Vector3 targetPosition)
    {
        //Add a circle to help showing the player arrived position
        var targetPrefeb = Resources.Load<GameObject>("Prefabs/Characters/TargetCircle");
        if (targetCircle == null)
        {
            targetCircle = Instantiate(targetPrefeb);
        }
        targetCircle.transform.position = targetPosition;
    }

    private IEnumerator PlayerFallAction(Vector3 fallPosition)
    {
        //Update the player current state
        IsReady = false;
        RotatePlayerToTarget(Camera.main.transform.position);
        // The shadow is refreshed after the jump so it matches the new position.
        transform.position = fallPosition;
        if (shadow != null)
        {
            shadow.UpdateShadow();
        }
        playerFSM.SendEvent("CharacterReady");
        yield return null;
    }

    private void RemovePlayerCircle()
    {
        if (targetCircle != null)
        {
            Destroy(targetCircle);
        }
    }

    private void RotatePlayerToTarget(Vector3 targetPos)
    {
        var oldRot = transform.rotation;
        transform.LookAt(targetPos);
        // Only y and w are taken from LookAt, while x and z keep their old values. With x and z at
        // zero, this is a pure turn about the vertical axis with no tilt toward the camera.
        transform.rotation = new Quaternion(oldRot.x, transform.rotation.y, oldRot.z, transform.rotation.w);
    }

    /// <summary>
    /// Init runs first. spawnPosition is captured here and fixes the height and depth used by every
    /// later move and fall.
    /// </summary>
    private void Start()
    {
        Init();
        //Set player's spawn position
        spawnPosition = transform.position;
        IsSelected = false;
        IsReady = true;
        rvoAgent = gameObject.GetComponent<RVOAgent>();
        rvoController = gameObject.GetComponent<RVOController>();
        // Each controller creates its own placeholder, parked at the origin until the character is
        // grabbed.
        placeholderAgent = Instantiate(Resources.Load<GameObject>("Prefabs/RvoPlaceholder"));
        placeholderAgent.transform.position = Vector3.zero;
        playerFSM = gameObject.GetPlayMakerFsm("CharacterFSM");
        if (rvoAgent == null)
        {
            // Only logged; Start carries on.
            Debug.LogError("rvoAgent is null");
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// IsReady is false while walking or falling, so a touch then does not select the character.
    /// </summary>
    public void TouchBegin(Touch touch)
    {
        //Player is currently engage with interactive items
        if (IsReady)
        {
            IsSelected = true;
            PlayAnimation("idle_default");
            playerFSM.SendEvent("FINISHED");
            playerFSM.SendEvent("DragCharacter");
        }
    }

    public override void TouchDetected(Touch touch)
    {
        //When touch detected, check the phase of the touch, triger different action after that

        if (touch.phase == TouchPhase.Began)
        {
            TouchBegin(touch);
        }
        else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
        {
            // Stationary touches also drag, so a held finger keeps the camera-edge check running.
            TouchMoved(touch);
        }
        else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
        {
            TouchEnd(touch);
            // The touch is handed back to TouchManager whether or not the character was selected.
            ManagerBase<TouchManager>.Instance.RemoveActiveGameObject(gameObject);
        }
    }

    public void TouchEnd(Touch touch)
    {
        //When the player is grabbed by mouse left click then released
        //trigger the drag action and triger the drop action after that 
        if (IsSelected)
        {
            IsSelected = false;
            playerFSM.SendEvent("DraggingFinished");
        }
    }

    public void TouchMoved(Touch touch)
    {
        if (IsSelected)
        {
            DragCharacter(touch);
        }
    }
}
