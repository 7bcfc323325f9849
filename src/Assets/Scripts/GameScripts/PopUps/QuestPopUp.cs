/*
 * Shows one active quest: title, description, one row per active task and per reward, plus a quest
 * giver figure. Rows are spawned from an object pool, or a factory when the pool yields none, and
 * recorded in recycleList. DestroyPopup hands them to PrepareForPool and releases the quest giver
 * before the base destroy. As a quest subscriber, the popup closes itself when its quest is
 * reported claimed or fully ended. Back closes it and reopens the quest book on the quest tab.
 */
using System;
using System.Collections.Generic;
using com.calnero.core.objective;
using com.calnero.managers.rewardManager;
using com.calnero.quests;
using FluxCore;
using UnityEngine;

public class QuestPopUp : PopUpBase, IQuestSubscriber
{
    public UIButton closeButton;
    public UIButton backButton;
    public LocalizedLabelUI questTitle;
    public LocalizedLabelUI questDescription;

    public UITable rewardsGrid;
    public UIGrid tasksGrid;

    public Transform questGiverTarget;

    /// <summary>
    /// Set in Start and passed to ReleaseQuestGiver on destroy; stays null when there is no quest
    /// data.
    /// </summary>
    private QuestGiverInfo questGiverInfo;

    /// <summary>
    /// Every row spawned successfully, prepared for the pool in DestroyPopup.
    /// </summary>
    readonly List<GameObject> recycleList = new List<GameObject>();

    public class PopUpData : PopUpDataBase
    {
        public ActiveQuest ActiveQuestInfo;
    }

    void Start()
    {
        Init();

        closeButton.GetComponent<UIPlayTween>().tweenTarget = gameObject;
        // Close runs after its tween finishes; Back runs immediately on click.
        EventDelegate.Add(closeButton.GetComponent<UIPlayTween>().onFinished, CloseButtonClicked);
        EventDelegate.Add(backButton.onClick, BackButtonClicked);

        var data = popUpData as PopUpData;
        // Without data or an active quest, no rows or quest giver are created.
        if (data != null && data.ActiveQuestInfo != null)
        {
            // Title, description and rewards come from the quest definition found by Id; task rows
            // come from the active quest instance.
            var questData = SingletonComponent<QuestManager>.Instance.questCollection.FindQuestById(data.ActiveQuestInfo.Id);

            questTitle.SetLocalizationTextKey(questData.Name);
            questDescription.SetLocalizationTextKey(questData.Description);

            foreach (var task in data.ActiveQuestInfo.ActiveTaskList)
            {
                CreateTaskUI(task);
            }

            foreach (var reward in questData.Rewards)
            {
                CreateRewardUI(reward);
            }

            RefreshGrids();

            questGiverInfo = SingletonComponent<QuestManager>.Instance.questCollection.FindQuestById(data.ActiveQuestInfo.Id).QuestGiverInfo;
            // Runs on this popup, so the coroutine stops if the popup is destroyed first.
            StartCoroutine(ManagerBase<CustomEvlevoManager>.Instance.AddQuestGiver(questGiverInfo, questGiverTarget));
        }
    }

    void CreateRewardUI(RewardData reward)
    {
        GameObject taskUIObj = null;
        try
        {
            // The prefab is loaded on each call; if the pool returns null, the factory builds the
            // row under the grid.
            taskUIObj = ObjectPool.Spawn(Resources.Load<GameObject>("Prefabs/Menu/Quest/QuestPopUpReward")) ?? MenuPrefabs.QuestPopUpReward(rewardsGrid.gameObject);
            Util.SetUiParent(taskUIObj, rewardsGrid.gameObject);
            var rewardUI = taskUIObj.GetComponent<QuestBookRewardUI>();
            rewardUI.reward = reward;
            taskUIObj.name = "Reward_" + reward.Type + "_" + reward.SubType;

            rewardUI.ResetInformation();

            recycleList.Add(taskUIObj);
        }
        catch (Exception)
        {
            SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString("TaskUI creation failed", reward.Type), LogPriority.Critical);
            // Any failure logs and destroys the partial object. It was not yet added to
            // recycleList, because that is the last step in the try.
            DestroyImmediate(taskUIObj);
        }
    }

    void CreateTaskUI(ActiveTask activeTask)
    {
        GameObject taskUIObj = null;
        try
        {
            taskUIObj = ObjectPool.Spawn(Resources.Load<GameObject>("Prefabs/Menu/Quest/TaskInfo")) ?? MenuPrefabs.TaskInfo(tasksGrid.gameObject);
            Util.SetUiParent(taskUIObj, tasksGrid.gameObject);
            var taskUI = taskUIObj.GetComponent<TaskUI>();
            taskUI.activeTask = activeTask;
            taskUIObj.name = "Task_" + activeTask.TaskId;

            taskUI.ResetInformation();

            recycleList.Add(taskUIObj);
        }
        catch (Exception)
        {
            SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString("TaskUI creation failed", activeTask.TaskId), LogPriority.Critical);
            DestroyImmediate(taskUIObj);
        }
    }

    void RefreshGrids()
    {
        tasksGrid.Reposition();
        rewardsGrid.Reposition();       
    }

    public override void DestroyPopup()
    {
        // Each pooled row is prepared before the base destroy removes the popup.
        foreach (var go in recycleList)
        {
            go.PrepareForPool(true);
        }

        ManagerBase<CustomEvlevoManager>.Instance.ReleaseQuestGiver(questGiverInfo);

        base.DestroyPopup();
    }

    public void CloseButtonClicked()
    {
        DestroyPopup();
    }

    public void BackButtonClicked()
    {
        // The popup closes first, then the quest book is requested with the quest tab and scroll
        // restoration.
        DestroyPopup();
        PopUpManager.Instance.CreatePopUp("QuestBookPopUp", new PopUpMeta()
        {
            Data = new QuestBookPopUp.PopUpData()
            {
                shouldScrollAtPreviousState = true,
                selectedTab = QuestBookPopUp.QuestBookTabType.Quest
            }
        });
    }

    #region Quest Subscription
    public void Subscribe()
    {
        // Registers this popup for QuestRefreshed callbacks.
        SingletonComponent<QuestManager>.Instance.AddDelegate(this);
    }

    public void CancelSubscription()
    {
        // Skips removal when the quest manager is not active.
        if (SingletonComponent<QuestManager>.IsManagerActive())
        {
            SingletonComponent<QuestManager>.Instance.RemoveDelegate(this);
        }
    }

    public void QuestRefreshed(ActiveQuest quest)
    {
        if (quest == null)
        {
            SingletonComponent<LogManager>.Instance.logError("quest cannot be null");
            return;
        }

        var data = popUpData as PopUpData;

        if (data == null)
            return;

        // Updates for other quests are ignored.
        if (quest.Id != data.ActiveQuestInfo.Id)
            return;

        // A quest that is claimed or has fully ended no longer needs this popup.
        if (quest.QuestState == QuestStateType.Claimed || quest.IsEndedCompletely())
        {
            DestroyPopup();
        }
    }
    #endregion
}
