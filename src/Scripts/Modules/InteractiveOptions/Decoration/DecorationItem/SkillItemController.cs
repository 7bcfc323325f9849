/*
 * Handles skill-type decorations, keyed to an ActiveSkillItem looked up by decorationId.
 * InteractWithItem refuses in visit mode or while any need is critical. Each use through
 * ApplyInteractionResult throws the current mastery's action rewards at the player and records the
 * use with SkillManager; it also flags the panel when this use reaches the milestone. For a
 * completed interaction, FinishInteraction throws milestone rewards and lucky drops from the
 * decoration's LastPosition and applies needs. It lowers durability only inside a house, and the
 * skill panel is closed in every case.
 */
using com.calnero.managers.rewardManager;
using com.calnero.tracer;
using FluxCore;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillItemController : ItemController
{
    #region Private Variables
    private ActiveSkillItem activeSkillItem;   
    #endregion

    #region Properties
    public ActiveSkillItem ActiveSkillItem
    {
        get
        {
            // Cached after the first non-null lookup; a null result is looked up again on the next
            // access.
            if (activeSkillItem == null)
                activeSkillItem = ManagerBase<SkillManager>.Instance.GetActiveSkillItemsByDecorationId(decorationId);

            return activeSkillItem;
        }
    }
    #endregion

    #region Unity Operations
    void Start()
    {
        Init();

        panelPrefabName = "Prefabs/Panels/SkillItemInteractionUI";
    }
    #endregion

    #region Methods
    public override void ApplyInteractionResult()
    {
        // Reading ActiveSkillItem here fills the activeSkillItem field that the following lines
        // use directly.
        UIDropFactory.ThrowRewardAsGroup(ActiveSkillItem.GetCurrentMastery().ActionRewards, (int)LogAction.SkillInteractionComplete, decorationId, PlayerController.transform.position);        

        // Checked before UseSkillItem, on the counter plus one. A counter of 4 with
        // MilestonePerUse 5 sets the flag, which QuestInputs then reads.
        if(activeSkillItem.MilestoneUseCounter + 1 == activeSkillItem.GetCurrentMastery().MilestonePerUse)
        {
            InteractionPanelUI<SkillInteractionPanelUI>.Instance.IsProgressCompleted = true;
        }

        //Award the skill
        ManagerBase<SkillManager>.Instance.UseSkillItem(activeSkillItem);

        SingletonComponent<LogManager>.Instance.logAction((int)LogAction.SkillInteractionComplete, decorationId);
        QuestInputs();
    }

    public override void FinishInteraction (bool isInteractionCompleted)
    {
        base.FinishInteraction(isInteractionCompleted);

        // Durability drops only for a completed interaction while IsInHouse(false) is true.
        if (ManagerBase<HouseManager>.Instance.IsInHouse(false) && isInteractionCompleted)
        {
            DecreaseDurability();
        }

        if (isInteractionCompleted)
        {
            Mastery reward = ActiveSkillItem.GetCurrentMastery();
            // Finish rewards start from the position stored by InteractiveDecorationItem when the
            // locator was activated, not from the player position used for each use.
            Vector3 originDropPos = gameObject.GetComponent<InteractiveDecorationItem>().LastPosition;
            UIDropFactory.ThrowRewardAsGroup(reward.MilestoneRewards, (int)LogAction.SkillInteractionFinish, decorationId, originDropPos);

            ActionParameter actionParam = DecorInfo.GetActionParameter();
            actionParam.AffectNeeds(false, (int)LogAction.SkillInteractionFinish, decorationId);

            List<Drop> dropList = DropExtensions.GetLuckyDrops(actionParam.DropItems);
            foreach (Drop drop in dropList)
            {
                UIDropFactory.ThrowDrop(drop, (int)LogAction.SkillInteractionFinish, decorationId, originDropPos, (new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), 1, -0.3f)).normalized * 180f, Vector2.one * 200f);
            }

            int skillRewardTypeId = (int)RewardDataTypes.Skill;
            // UnlockSkillPoint is reported only when the milestone rewards hold a Skill reward
            // whose SubType resolves to skill details.
            RewardData skillReward = reward.MilestoneRewards.Find(r => r.Type == skillRewardTypeId);
            ActiveSkill skillDetails = skillReward == null ? null : ManagerBase<SkillManager>.Instance.GetSkillDetails(skillReward.SubType);
            if (skillDetails != null)
                SingletonComponent<TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.UnlockSkillPoint, new string[] { "Target", skillReward.GetRealValue().ToString(), "SkillName", skillDetails.Id.ToString(), "SkillItem", activeSkillItem.Id.ToString() });
            SingletonComponent<LogManager>.Instance.logAction((int)LogAction.SkillInteractionFinish, decorationId);
        }

        // Closed whether or not the interaction completed.
        if (InteractionPanelUI<SkillInteractionPanelUI>.Instance != null)
            InteractionPanelUI<SkillInteractionPanelUI>.Instance.ClosePanel();
    }

    public override bool InteractWithItem(Decoration decorDetails)
    {
        //If visit mode open prop locked pop up later at UI fsm script
        if (ManagerBase<VisitManager>.Instance.IsVisitMode())
        {
            return false;
        }

        // Any critical need blocks here, whereas the need controller checks only this action's
        // requirements.
        if (ManagerBase<NeedManager>.Instance.HasCriticalNeed())
        {
            PlayerController.CriticalNeedAnimation();
            return false;
        }
        else
        {
            return base.InteractWithItem(decorDetails);
        }
    }

    public override void ReadyToInteraction()
    {
        if (InteractionPanelUI<SkillInteractionPanelUI>.Instance != null)
            InteractionPanelUI<SkillInteractionPanelUI>.Instance.ReadyToInteraction();
    }

    public override void PrepareUiForInteraction()
    {
        //Close Need Interaction if it's open
        if (InteractionPanelUI<NeedInteractionPanelUI>.Instance != null && InteractionPanelUI<NeedInteractionPanelUI>.Instance.IsOpen)
            InteractionPanelUI<NeedInteractionPanelUI>.Instance.ClosePanel();

        SkillInteractionPanelUI.CheckInstance();        
        InteractionPanelUI<SkillInteractionPanelUI>.Instance.SetSkillItem (this, ActiveSkillItem);
        InteractionPanelUI<SkillInteractionPanelUI>.Instance.OpenPanel();
    }

    public override void StartInteraction()
    {
        base.StartInteraction();

        InteractionPanelUI<SkillInteractionPanelUI>.Instance.StartInteraction();
        SingletonComponent<LogManager>.Instance.logAction((int)LogAction.SkillInteractionStart, decorationId);
    }

    public override void CancelInteraction()
    {
        base.CancelInteraction();

        if (InteractionPanelUI<SkillInteractionPanelUI>.Instance != null && InteractionPanelUI<SkillInteractionPanelUI>.Instance.IsOpen && InteractionPanelUI<SkillInteractionPanelUI>.Instance.IsActiveDecoration (generatedDecorationId)) {
            InteractionPanelUI<SkillInteractionPanelUI>.Instance.ClosePanel();
        }
    }
    #endregion

    protected override void Init()
    {
        base.Init();
        itemType = InteractiveItemType.Skill;
    }

    protected override void QuestInputs()
    {
        // ApplyInteractionResult sets IsProgressCompleted before it calls this, so quest data is
        // sent only on the use that reaches the milestone.
        if(InteractionPanelUI<SkillInteractionPanelUI>.Instance.IsProgressCompleted)
        {
            base.QuestInputs();

            ActiveSkill skillInfo = ManagerBase<SkillManager>.Instance.GetSkillDetails(ActiveSkillItem.SkillItem.SkillType);
            // When skill details are missing, the base inputs have already been sent; only the
            // mastery input and the trace are skipped.
            if (skillInfo == null)
                return;

            SingletonComponent<TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.SkillMastered, new string[] { "SkillName", skillInfo.Id.ToString()});

            SingletonComponent<TraceService>.Instance.Trace(TraceableActionTypes.ItemInteractionComplete, new string[] { "ItemType", itemType.ToString(), "SkillName", skillInfo.Id.ToString() });
        }        
    }
}
