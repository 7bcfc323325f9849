/*
 * Handles need-type decorations. InteractWithItem refuses the interaction when the action's need
 * requirements fail, with a shake, a warning sound and the critical-need animation; otherwise it
 * interrupts any playing critical-need animation and hands off to the base.
 * PrepareUiForInteraction, StartInteraction, ReadyToInteraction, CancelInteraction and
 * FinishInteraction drive the NeedInteractionPanelUI singleton. ApplyInteractionResult picks a
 * parameter by mode: in visit mode a copied parameter adjusted with visit settings, otherwise the
 * decoration's own. It then throws rewards, applies needs and energy, and logs and reports quest
 * data.
 */
using com.calnero.managers.rewardManager;
using com.calnero.sounds;
using com.calnero.tracer;
using FluxCore;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NeedItemController : ItemController
{    
    #region Visit Mode Private Methods
    /// <summary>
    /// In visit mode only, overwrites the passed parameter from game settings: energy cost, need
    /// impacts and rewards.
    /// </summary>
    private void PrepareActionWithVisitParameters(ActionParameter actionParam)
    {
        if (ManagerBase<VisitManager>.Instance.IsVisitMode())
        {
            GameManager gameManager = ManagerBase<GameManager>.Instance;
            int visitItemEnergyCost = gameManager.GetGameSettingInt("VisitItemEnergyCost");
            int visitItemXp = gameManager.GetGameSettingInt("VisitItemXp");
            int visitItemNeedPercent = gameManager.GetGameSettingInt("VisitItemNeedPercent");
            int visitItemCoin = gameManager.GetGameSettingInt("VisitItemCoin");

            actionParam.EnergyCost = visitItemEnergyCost;

            //Need configuration
            int need;
            NeedParameter np;
            for (int i = 0, length = actionParam.NeedParameters.Count; i < length; i++)
            {
                np = actionParam.NeedParameters[i];
                // Integer maths truncates: capacity 150 at 30 percent gives 45, and capacity 99 at
                // 10 percent gives 9. The sign follows the old impact, so a zero or negative
                // impact becomes -45 and a positive one becomes 45.
                need = ManagerBase<NeedManager>.Instance.GetNeedDetails(np.Id).Need.Capacity * visitItemNeedPercent / 100;
                if (np.Impact <= 0)
                    np.Impact = -need;
                else
                    np.Impact = need;
            }

            //Reward configuration
            actionParam.Rewards.Clear();
            // Rewards are rebuilt from coin and XP only. When both settings are zero or less, the
            // list stays empty.
            if (visitItemCoin > 0)
                actionParam.Rewards.Add(new RewardData((int)RewardDataTypes.Currency, (int)CurrencyTypes.Coin, visitItemCoin));
            if (visitItemXp > 0)
                actionParam.Rewards.Add(new RewardData((int)RewardDataTypes.Xp, 0, visitItemXp));
        }
    }
    #endregion

    void Start()
    {
        // Init sets itemType to Need before the panel prefab path is stored.
        Init();

        panelPrefabName = "Prefabs/Panels/NeedItemInteractionUI";
    }

    #region Methods
    public override void ApplyInteractionResult()
    {        
        #region Need Calculations
        //Need Parameters
        ActionParameter actionParam;

        //Visit Mode Actions
        if (ManagerBase<VisitManager>.Instance.IsVisitMode())
        {
            // Visit overrides go onto the object returned by Util.DeepCopy. Normal mode instead
            // passes the decoration's own parameter object straight to AffectNeeds and
            // AffectEnergy.
            actionParam = (ActionParameter)Util.DeepCopy(DecorInfo.GetActionParameter());
            PrepareActionWithVisitParameters(actionParam);

            //-Drop items section of the visit action-
            UIDropFactory.ThrowRewardAsGroup(actionParam.Rewards, (int)LogAction.FriendVisitInteraction, ManagerBase<VisitManager>.Instance.GetActiveFriendId(), transform.position);

            // Visit rewards and this log are tagged with the active friend's id instead of
            // decorationId.
            SingletonComponent<LogManager>.Instance.logAction((int)LogAction.FriendVisitInteraction, ManagerBase<VisitManager>.Instance.GetActiveFriendId());
        }
        else //Normal Mode Actions
        {            
            actionParam = DecorInfo.GetActionParameter();

            // Durability drops only in normal mode.
            DecreaseDurability();
            List<Drop> dropList = DropExtensions.GetLuckyDrops(actionParam.DropItems);
            foreach(Drop drop in dropList)
            {
                // Each drop is thrown along a direction with a random x in -0.2..0.2, y 1 and z
                // -0.3, normalised and scaled to length 180.
                UIDropFactory.ThrowDrop(drop, (int)LogAction.InteractionComplete, decorationId, transform.position, (new Vector3(Random.Range(-0.2f, 0.2f), 1, -0.3f)).normalized * 180f, Vector2.one * 200f);
            }

            //- Drop items section of the normal action -
            UIDropFactory.ThrowRewardAsGroup(actionParam.Rewards, (int)LogAction.InteractionComplete, decorationId, transform.position);
        }

        // Read before needs are applied, so the check below fires only when this interaction fills
        // the first related need. If that need was already full, the panel flag is left alone. At
        // least one related need must exist.
        bool needFull = DecorInfo.GetRelatedNeeds()[0].ActiveNeed.IsFull();

        //Affection needs and energy levels
        actionParam.AffectNeeds(true, (int)LogAction.InteractionComplete, decorationId);
        actionParam.AffectEnergy((int)LogAction.InteractionComplete, decorationId);

        if(!needFull && DecorInfo.GetRelatedNeeds()[0].ActiveNeed.IsFull())
        {
            InteractionPanelUI<NeedInteractionPanelUI>.Instance.IsProgressCompleted = true;
        }
        #endregion        

        SingletonComponent<LogManager>.Instance.logAction((int)LogAction.InteractionComplete, decorationId);
        QuestInputs();
    }

    public override void FinishInteraction (bool isInteractionCompleted)
    {
        base.FinishInteraction(isInteractionCompleted);

        if (InteractionPanelUI<NeedInteractionPanelUI>.Instance != null)
            InteractionPanelUI<NeedInteractionPanelUI>.Instance.ClosePanel();
    }

    public override bool InteractWithItem(Decoration decorDetails)
    {
        //If need animation playing at the time of interacting with item,
        //fill up the need and cancel animation
        bool isNeedAnimation = false;
        Need need = PlayerController.IsCriticalNeedAnimationPlaying();
        // isNeedAnimation is true only when a critical-need animation is playing and the
        // requirements pass, which is the only case where it is interrupted below.
        if(need != null && decorDetails.GetActionParameter().CheckNeedRequirements())
        {
            isNeedAnimation = true;
        }

        if (!decorDetails.GetActionParameter().CheckNeedRequirements())
        {
            // Called with 0.4 only when the player is off screen; the camera then centres on the
            // player.
            if (!PlayerController.IsInCameraView())
                PlayerController.TeleportToNearestCameraEdge(0.4f);

            // Shakes the item 0.2 on x for 0.5 seconds.
            iTween.ShakePosition(gameObject, new Vector3(0.2f, 0, 0), 0.5f);
            Camera.main.GetComponent<CameraScrollController>().TweenToPosition(PlayerController.transform.position, CameraScrollController.ScreenPosition.Center);

            SingletonComponent<SoundManager>.Instance.PlaySound("sfx_general_warning");
            PlayerController.CriticalNeedAnimation();
            return false;
        }

        if (isNeedAnimation)
            PlayerController.InteruptCriticalNeedAnimation();
        return base.InteractWithItem(decorDetails);
    }

    public override void ReadyToInteraction()
    {
        if (InteractionPanelUI<NeedInteractionPanelUI>.Instance != null)
            InteractionPanelUI<NeedInteractionPanelUI>.Instance.ReadyToInteraction();
    }

    public override void PrepareUiForInteraction()
    {
        //Close Skill Interaction if it's open
        if (InteractionPanelUI<SkillInteractionPanelUI>.Instance != null && InteractionPanelUI<SkillInteractionPanelUI>.Instance.IsOpen)
            InteractionPanelUI<SkillInteractionPanelUI>.Instance.ClosePanel();

        // CheckInstance is called before Instance is dereferenced on the next lines.
        NeedInteractionPanelUI.CheckInstance();
        InteractionPanelUI<NeedInteractionPanelUI>.Instance.SetNeedItem(this, DecorInfo);
        InteractionPanelUI<NeedInteractionPanelUI>.Instance.OpenPanel();
    }

    public override void StartInteraction ()
    {
        base.StartInteraction ();

        InteractionPanelUI<NeedInteractionPanelUI>.Instance.StartInteraction();
        SingletonComponent<LogManager>.Instance.logAction((int)LogAction.InteractionStart, decorationId);
    }

    public override void CancelInteraction()
    {
        base.CancelInteraction();

        // Closes only when the open panel is showing this item's generatedDecorationId, so
        // cancelling one item leaves another item's panel open.
        if (InteractionPanelUI<NeedInteractionPanelUI>.Instance != null && InteractionPanelUI<NeedInteractionPanelUI>.Instance.IsOpen && InteractionPanelUI<NeedInteractionPanelUI>.Instance.IsActiveDecoration (generatedDecorationId)) {
            InteractionPanelUI<NeedInteractionPanelUI>.Instance.ClosePanel();
        }
    }

    #endregion

    protected override void Init()
    {
        base.Init();
        itemType = InteractiveItemType.Need;
    }

    protected override void QuestInputs()
    {
        base.QuestInputs();
        // Affected need names are joined with "-", so Hunger and Fun become "Hunger-Fun". Each
        // need is then traced separately below.
        SingletonComponent<TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.DecorationInteraction_Need, new string[] { "NeedName", string.Join("-", DecorInfo.GetActionParameter().GetPositiveAffectedNeeds()) });

        string[] needs = DecorInfo.GetActionParameter().GetPositiveAffectedNeeds();
        foreach (string need in needs)
        {
            SingletonComponent<TraceService>.Instance.Trace(TraceableActionTypes.ItemInteractionComplete, new string[] { "ItemType", itemType.ToString(), "NeedName", need });
        }
    }
}
