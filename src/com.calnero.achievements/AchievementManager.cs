/*
 * Loads the achievement definitions, builds one ActiveAchievement per definition with its tasks
 * restored from the player's saved quests document, and keeps them current as tasks report
 * changes. InitializeManager reads the collection, waits for assets, the task type service, the
 * data manager and the dependency check, then installs the visibility rule and loads before
 * declaring the manager ready. Each task change or accepted reward goes through
 * OnAchievementChanged, which saves every achievement into the shared quests document and
 * refreshes the achievement subscribers of both this manager and the QuestManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.core.objective;
using com.calnero.managers;
using com.calnero.quests;
using com.calnero.requirements;
using com.calnero.tracer;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;

namespace com.calnero.achievements
{
    /// <summary>
    /// The player's achievements: every achievement of Achievements.xml counts the player's actions through its
    /// tiers from the start; a tier done waits until the player takes its rewards (AcceptFirstActiveTask). They are
    /// kept in the player's Quests document beside the quests.
    /// </summary>
    public class AchievementManager : BaseManager<AchievementManager>
    {
        // Set by InitializeManagers: the managers the achievements' tasks read must be ready before they are loaded.
        public static Func<bool> IsDependenciesReady;

        /// <summary>
        /// Created on first use by IsVisible when nothing assigned one.
        /// </summary>
        public RequirementController requirementController;

        // Told of each tier the player completes.
        public event Action<TaskBase> OnTaskComplete;

        /// <summary>
        /// Readonly, so the same collection instance serves for the manager's whole life; only its
        /// list and visibility rule change.
        /// </summary>
        private readonly ActiveAchievementCollection activeAchievementCollection = new ActiveAchievementCollection();

        public ActiveAchievementCollection ActiveAchievementCollection
        {
            get { return activeAchievementCollection; }
        }

        protected override IEnumerator InitializeManager()
        {
            AchievementCollection achievementCollection = null;
            // achievementCollection stays null until this callback runs, and a null result becomes
            // an empty collection so LoadAchievements always has a list to walk.
            ReadCollection<AchievementCollection>("Achievements", collection => achievementCollection = collection ?? new AchievementCollection());
            yield return new WaitWhile(IsWaitingAnyAsset);
            yield return TaskTypeService.WaitForActivation();
            yield return DataManager.WaitForActivation();
            // When nothing has set IsDependenciesReady, this wait ends at once.
            yield return new WaitUntil(() => IsDependenciesReady == null || IsDependenciesReady());

            // Replaces the collection's default accept-all rule, so only achievements whose
            // requirements hold are treated as visible.
            activeAchievementCollection.isVisible = IsVisible;
            LoadAchievements(achievementCollection);
            SetManagerReady();
        }

        private bool IsVisible(ActiveAchievement achievement)
        {
            if (requirementController == null)
            {
                requirementController = new RequirementController();
            }
            return requirementController.CheckRequirements(achievement.achievementInfo.Requirements);
        }

        /// <summary>
        /// The player takes the rewards of the achievement's first completed tier (paid by the caller).
        /// </summary>
        public void AcceptFirstActiveTask(ActiveAchievement achievement)
        {
            // Only the first COMPLETED tier in list order is accepted per call. For example, with
            // tiers 1 and 5 both completed, tier 1 becomes ACCEPTED and tier 5 waits for the next
            // call. A null achievement ends up in the warning below.
            TaskBase task = achievement == null ? null : achievement.TaskDetails.Find(t => t.ActiveTaskInfo.State == TaskState.COMPLETED);
            if (task == null)
            {
                SingletonComponent<LogManager>.Instance.logWarning("No completed task to accept in achievement " + (achievement == null ? "null" : achievement.Id.ToString()), LogPriority.Normal, "AchievementManager", "AcceptFirstActiveTask");
                return;
            }

            // ACCEPTED still counts as done for state and GetCompletedTaskCount; only
            // GetUnclaimedTaskCount drops by one.
            task.ActiveTaskInfo.State = TaskState.ACCEPTED;
            SingletonComponent<LogManager>.Instance.log("Task " + task.ActiveTaskInfo.TaskId + " of achievement " + achievement.Id + " accepted", LogPriority.Normal, "AchievementManager", "AcceptFirstActiveTask");
            OnAchievementChanged(achievement);
        }

        /// <summary>
        /// How many completed tiers wait for the player to take their rewards.
        /// </summary>
        public int GetUnclaimedRewardCount()
        {
            // Hidden achievements are skipped. Two visible achievements with 1 and 2 COMPLETED
            // tiers give 3.
            int count = 0;
            foreach (ActiveAchievement achievement in activeAchievementCollection.GetVisibleActiveAchievements())
            {
                count += achievement.GetUnclaimedTaskCount();
            }
            return count;
        }

        private void OnTaskChange(TaskBase task)
        {
            // A task that belongs to no loaded achievement is only removed from tracing.
            ActiveAchievement achievement = activeAchievementCollection.ActiveAchievementList.Find(a => a.TaskDetails.Contains(task));
            if (achievement == null)
            {
                SingletonComponent<TaskTraceService>.Instance.RemoveActiveTask(task);
                return;
            }

            // Any state other than READY is taken as completion: tracing stops and OnTaskComplete
            // fires. Subscribers are refreshed in both cases, so partial progress shows too.
            if (task.ActiveTaskInfo.State != TaskState.READY)
            {
                SingletonComponent<TaskTraceService>.Instance.RemoveActiveTask(task);
                SingletonComponent<LogManager>.Instance.log("Task " + task.ActiveTaskInfo.TaskId + " of achievement " + achievement.Id + " completed", LogPriority.Normal, "AchievementManager", "OnTaskChange");
                if (OnTaskComplete != null)
                {
                    OnTaskComplete(task);
                }
            }
            OnAchievementChanged(achievement);
        }

        /// <summary>
        /// ToArray takes a snapshot of both subscriber lists, so a subscriber that subscribes or
        /// unsubscribes during its refresh does not disturb the loop.
        /// </summary>
        private void OnAchievementChanged(ActiveAchievement achievement)
        {
            // Writes the whole collection on every change, not just this achievement.
            Save();
            // the achievement buttons subscribe to the QuestManager, the count to this manager
            foreach (ISubscriber subscriber in subscriberList.Concat(SingletonComponent<QuestManager>.Instance.subscriberList).ToArray())
            {
                IAchievementSubscriber achievementSubscriber = subscriber as IAchievementSubscriber;
                if (achievementSubscriber != null)
                {
                    achievementSubscriber.OnAchievementRefresh(achievement);
                }
            }
        }

        #region Data

        /// <summary>
        /// Id 7 gives the enum member's name followed by "7".
        /// </summary>
        private static string AchievementKey(int id)
        {
            return QuestType.Achievement + id.ToString();
        }

        private void LoadAchievements(AchievementCollection achievementCollection)
        {
            FluxQuestsData data = SingletonComponent<DataManager>.Instance.GetFluxData<FluxQuestsData>(QuestManager.DocumentKey);
            foreach (Achievement achievement in achievementCollection.AchievementList)
            {
                FluxQuestItemData saved;
                // When no entry was saved, saved stays null and FindTaskData receives null.
                data.Quests.TryGetValue(AchievementKey(achievement.Id), out saved);

                ActiveAchievement activeAchievement = new ActiveAchievement(achievement);
                foreach (TaskInfo taskInfo in achievement.Tasks)
                {
                    // Tasks are created in the order of the definition's Tasks list.
                    // GetFirstActiveTask and AcceptFirstActiveTask rely on this order as tier
                    // order.
                    activeAchievement.TaskDetails.Add(TaskDataConverter.CreateTask(taskInfo, TaskDataConverter.FindTaskData(saved, taskInfo.Id), OnTaskChange));
                }
                activeAchievementCollection.ActiveAchievementList.Add(activeAchievement);
            }
            SingletonComponent<LogManager>.Instance.log(activeAchievementCollection.ActiveAchievementList.Count + " achievements loaded", LogPriority.Normal, "AchievementManager", "LoadAchievements");
        }

        protected override void SaveFluxData(bool isImmediate)
        {
            FluxQuestsData data = SingletonComponent<DataManager>.Instance.GetFluxData<FluxQuestsData>(QuestManager.DocumentKey);
            foreach (ActiveAchievement achievement in activeAchievementCollection.ActiveAchievementList)
            {
                FluxQuestItemData achievementData = new FluxQuestItemData();
                achievementData.Id = achievement.Id;
                achievementData.QuestType = (int)QuestType.Achievement;
                achievementData.TypeObsolete = achievementData.QuestType;
                // Accomplished as soon as no tier is READY, even if rewards are still unclaimed.
                achievementData.QuestState = (int)(achievement.state == AchievementState.COMPLETE ? QuestStateType.Accomplished : QuestStateType.Active);
                foreach (TaskBase task in achievement.TaskDetails)
                {
                    achievementData.Tasks.Add(TaskDataConverter.ToData(task.ActiveTaskInfo));
                }
                // Assigning by key replaces any earlier entry, so repeated saves do not pile up.
                data.Quests[AchievementKey(achievement.Id)] = achievementData;
            }
            // isImmediate is passed straight through to the sync.
            SingletonComponent<DataManager>.Instance.SyncFluxData(QuestManager.DocumentKey, data, isImmediate);
        }

        #endregion
    }
}
