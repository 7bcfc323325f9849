using com.calnero.managers.rewardManager;
using com.calnero.tracer;
using FluxCore;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for decoration interactions. Need and Skill controllers override the virtual hooks.
/// </summary>
public class ItemController : SubscriberBase
{
    #region Serialize Fields
    public int decorationId;
    public int generatedDecorationId;
    public InteractiveItemType itemType;

    protected string panelPrefabName;
    #endregion

    #region Private Variables
    private Decoration decorInfo;
    private PlayerController playerController;
    #endregion

    #region Properties
    /// <summary>
    /// Cached on first access, so decorationId must already be set by then.
    /// </summary>
    public Decoration DecorInfo
    {
        get {
            if (decorInfo == null)
                decorInfo = ManagerBase<StorageManager>.Instance.decorItemCollection.GetDecorationDetailsById(decorationId);

            return decorInfo;
        }
    }

    public PlayerController PlayerController
    {
        get {
            if(playerController == null)
                playerController = ManagerBase<CharacterManager>.Instance.character.GetComponent <PlayerController>();

            return playerController;
        }
    }
    #endregion
    
    #region Methods
    /// <summary>
    /// This method is overloaded in Need and Skill item controllers.
    /// </summary>
    public virtual void ApplyInteractionResult ()
    {
       
    }

    public bool CheckIsDecorationBroken()
    {
        // Needs a DecorationDurability component on the same object.
        return gameObject.GetComponent<DecorationDurability>().IsBroken();
    }

    public void DecreaseDurability()
    {
        gameObject.GetComponent<DecorationDurability>().DecreaseDurability();
    }

    /// <summary>
    /// This method is overloaded in Need and Skill item controllers to call proper functions for related controllers.
    /// </summary>
    public virtual void FinishInteraction (bool isInteractionCompleted)
    {
        gameObject.GetComponent<DecorationItemIndicatorUI>().Refresh();
    }


    /// <summary>
    /// This method is overloaded in Need and Skill item controllers.
    /// </summary>
    public virtual bool InteractWithItem (Decoration decorDetails)
    {
        if (decorDetails == null) {
            SingletonComponent<LogManager>.Instance.logError("Slot cannot be null", LogPriority.Low, "DecorationItemController", "InteractWithItem");
            return false;
        }

        // Both FSM variables are set before SendEvent, so they are in place when the player FSM
        // handles "InteractWithDecoration".
        gameObject.GetPlayMakerFsm().FsmVariables.GetFsmInt("ActiveActionId").Value = decorDetails.GetActionParameter().SegmentedAction.Entrance;

        //Character
        PlayerController.PlayerFsm.FsmVariables.GetFsmGameObject("DecorationItemSelected").Value = gameObject;
        PlayerController.PlayerFsm.SendEvent("InteractWithDecoration");

        return true;
    }

    /// <summary>
    /// This method is overloaded Need and Skill item controllers.
    /// </summary>
    public virtual void ReadyToInteraction ()
    {
    }

    //FSM Setter Methods

    //Called when character starts interaction to collect reward
    /// <summary>
    /// For Need and Skill item controllers
    /// else override
    /// </summary>
    public virtual void StartInteraction ()
    {
        // Reset on every start, so a previous completion does not carry over.
        gameObject.GetPlayMakerFsm().FsmVariables.GetFsmBool("IsInteractionCompleted").Value = false;
        gameObject.GetComponent<DecorationItemIndicatorUI> ().Hide ();

        CameraScrollController cameraScrollController = Camera.main.GetComponent<CameraScrollController>();
        // The camera component is optional. Without it the camera is not moved.
        if (cameraScrollController != null)
            cameraScrollController.TweenToPosition(ManagerBase<CharacterManager>.Instance.character.transform.position, CameraScrollController.ScreenPosition.Center);
    }

    /// <summary>
    /// This method is overloaded in Need and Skill item controllers.
    /// </summary>
    public virtual void PrepareUiForInteraction () 
    {
	   
    }

    /// <summary>
    /// This method is overloaded in Need and Skill item controllers.
    /// </summary>
    public virtual void CancelInteraction ()
    {

    }
    #endregion

    /// <summary>
    /// In visit mode, reports friend-interaction tasks. Otherwise it reports zoo tasks plus the
    /// department. Filter values are joined with "-", e.g. "A-B", and an empty list gives an empty
    /// string.
    /// </summary>
    protected virtual void QuestInputs()
    {
        bool isVisit = ManagerBase<VisitManager>.Instance.IsVisitMode();
        List<Filter> typeNames = DecorInfo.Filters.FindAll(f => f.Type == FilterType.CategoryName);
        if (isVisit)
        {
            SingletonComponent<TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.FriendsInteraction_InteractionName,new []{ "InteractiveDecorationItem", DecorInfo.ItemInfo.Name});
            SingletonComponent<TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.FriendsInteraction_InteractionCategory, new string[] { "CategoryName", string.Join("-", typeNames.ConvertAll(f => f.Value).ToArray()) });
        }
        else
        {
            SingletonComponent<TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.ZooInteraction_InteractionName, new[] { "InteractiveDecorationItem", DecorInfo.ItemInfo.Name });
            SingletonComponent<TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.ZooInteraction_InteractionCategory, new string[] { "CategoryName", string.Join("-", typeNames.ConvertAll(f => f.Value).ToArray()) });
            List<Filter> roomNames = DecorInfo.Filters.FindAll(f => f.Type == FilterType.RoomName);
            SingletonComponent<TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.ZooInteraction_InteractionDepartment, new string[] { "DepartmentName", string.Join("-", roomNames.ConvertAll(f => f.Value).ToArray()) });
        }
    }
}
