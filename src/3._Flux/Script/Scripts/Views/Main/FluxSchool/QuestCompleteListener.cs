/*
 * Reacts to quest updates pushed by QuestManager once Subscribe has registered this object as a
 * delegate. For an accomplished quest, QuestRefreshed commits the quest's rewards, and also the
 * series rewards when the quest is the last of its series. It then passes the quest to
 * QuestManager.AcceptQuest and opens a quest-complete popup. Registration and popup creation are
 * deferred through coroutines while the relevant manager is not yet active.
 */
using System;
using com.calnero.core.objective;
using com.calnero.managers.rewardManager;
using com.calnero.quests;
using FluxCore;
using UnityEngine;

public class QuestCompleteListener : SubscriberBase, IQuestSubscriber
{
    private void Start()
    {
        Init();
    }

    /// <summary>
    ///   This method is handled by the BaseManager. At each quest type transition this methods is called.
    /// </summary>
    public void QuestRefreshed(ActiveQuest activeQuest)
    {
        if (activeQuest == null)
        {
            SingletonComponent<LogManager>.Instance.logError("activeQuest cannot be null");
            return;
        }

        var state = activeQuest.QuestState;
        // Refreshes for any other state do nothing, so rewards and the popup depend on the quest
        // reaching Accomplished.
        if (state != QuestStateType.Accomplished)
        {
            return;
        }

        SingletonComponent<RewardManager>.Instance.CommitRewards(activeQuest.questInfo.Rewards, 1408000, activeQuest.Id);
        if (activeQuest.questInfo.IsSerialQuest)
        {
            // Serial Quest Complete !!!
            SerialQuest serialQuest = FluxCore.SingletonComponent<QuestManager>.Instance.serialQuestCollection.FindSerialQuestById(activeQuest.questInfo.SerialQuestInfo.Id);
            // The series bonus needs the series to be found and its quest count to equal this
            // quest's Index: with 3 quests in the series, only the quest with Index 3 triggers it.
            if (serialQuest != null && serialQuest.Quests.Count == activeQuest.questInfo.SerialQuestInfo.Index)
            {
                SingletonComponent<RewardManager>.Instance.CommitRewards(serialQuest.Rewards, 1408000, serialQuest.Id);
            }
        }

        // AcceptQuest runs only after both reward commits.
        SingletonComponent<QuestManager>.Instance.AcceptQuest(activeQuest);

        // When PopUpManager is inactive, WaitForActivation receives the popup call as a callback,
        // and the coroutine runs on this component.
        if (ManagerBase<PopUpManager>.IsManagerActive())
        {
            LaunchQuestCompletePopup(activeQuest);
        }
        else
        {
            StartCoroutine(ManagerBase<PopUpManager>.WaitForActivation(() =>
            {
                LaunchQuestCompletePopup(activeQuest);
            }));
        }
    }

    public void Subscribe()
    {
        if (SingletonComponent<QuestManager>.IsManagerActive())
        {
            // The deferred branch registers through the same AddDelegate call once QuestManager
            // reports activation.
            SingletonComponent<QuestManager>.Instance.AddDelegate(this);
        }
        else
        {
            StartCoroutine(QuestManager.WaitForActivation(() =>
            {
                SingletonComponent<QuestManager>.Instance.AddDelegate(this);
            }));
        }
    }

    public void CancelSubscription()
    {
        // If QuestManager is not active, nothing is removed.
        if (SingletonComponent<QuestManager>.IsManagerActive())
        {
            SingletonComponent<QuestManager>.Instance.RemoveDelegate(this);
        }
    }

    /// <summary>
    ///   Creation of the quest complete popup
    /// </summary>
    private void LaunchQuestCompletePopup(ActiveQuest activeQuest)
    {

        // The popup is requested by prefab name with quest-complete priority, and the finished
        // quest is its data.
        ManagerBase<PopUpManager>.Instance.CreatePopUp("QuestCompletePopUp",
            new PopUpMeta
            {
                Priority = PopUpMeta.PriorityQuestComplete,
                Data = new QuestCompletePopUp.PopUpData{
                    CompletedQuest  = activeQuest
                }
            }, null, null);
    }
}
