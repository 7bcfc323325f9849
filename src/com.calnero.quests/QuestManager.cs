/*
 * Runs the player's quests from two XML collections and the saved Quests document.
 * InitializeManager reads both collections, waits for its dependencies, rebuilds activeQuests with
 * LoadQuests, and then runs a first offer pass. After that, quest tasks report back through
 * OnTaskChange, which moves a quest from New to Progress to Accomplished and saves and notifies
 * subscribers. AcceptQuest, BuyExpiredSerialQuest and the once-a-second Update expiry check all
 * run another offer or expiry pass. SaveFluxData writes every active quest and every started
 * serial quest back into the same document.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.calnero.core.objective;
using com.calnero.managers;
using com.calnero.requirements;
using com.calnero.tracer;
using FluxCore;
using FluxCore.Adaptors;
using FluxCore.DataGenerator;
using UnityEngine;

namespace com.calnero.quests
{
    /// <summary>
    /// The player's quests: offers each quest of Quests.xml once its requirements hold (a quest of a serial quest
    /// once the one before it is done and while its serial quest has time), advances it through its tasks, marks it
    /// Accomplished when they are all done (the QuestCompleteListener then pays its rewards and accepts it), and
    /// expires the quests of a serial quest whose time is out. The quests are kept in the player's Quests document.
    /// </summary>
    public class QuestManager : BaseManager<QuestManager>
    {
        public const string DocumentKey = "Quests";

        // Set by InitializeManagers: the managers the quests' tasks read must be ready before the quests are loaded.
        public static Func<bool> IsDependenciesReady;

        /// <summary>
        /// Created on first use by the Requirements property when nothing has assigned it.
        /// </summary>
        public RequirementController requirementController;
        public QuestCollection questCollection;
        public SerialQuestCollection serialQuestCollection;

        /// <summary>
        /// Holds one entry for each quest that has been offered or loaded, in that order. A quest's
        /// presence here is what keeps it from being offered again.
        /// </summary>
        private readonly List<ActiveQuest> activeQuests = new List<ActiveQuest>();
        /// <summary>
        /// The Time.time before which Update skips the expiry check. It starts at 0, so the first
        /// ready frame checks.
        /// </summary>
        private float nextExpirationCheck;

        protected override IEnumerator InitializeManager()
        {
            // A null collection becomes an empty one, so the later loops over QuestList and
            // SerialQuestList never meet null.
            ReadCollection<QuestCollection>("Quests", collection => questCollection = collection ?? new QuestCollection());
            ReadCollection<SerialQuestCollection>("SerialQuests", collection => serialQuestCollection = collection ?? new SerialQuestCollection());
            // LoadQuests walks both collections and rebuilds tasks from the saved document, so the
            // assets, the task types and the DataManager must all be ready before it runs.
            yield return new WaitWhile(IsWaitingAnyAsset);
            yield return TaskTypeService.WaitForActivation();
            yield return DataManager.WaitForActivation();
            // When InitializeManagers never set the delegate, there is nothing to wait for.
            yield return new WaitUntil(() => IsDependenciesReady == null || IsDependenciesReady());

            // Saved quests are put into activeQuests before the offer pass, so a quest the player
            // already has is not offered a second time.
            LoadQuests();
            SetManagerReady();
            CheckForNewAvailableQuests();
        }

        private RequirementController Requirements
        {
            get
            {
                if (requirementController == null)
                {
                    requirementController = new RequirementController();
                }
                return requirementController;
            }
        }

        #region Queries

        public List<int> GetNewQuestIds()
        {
            // Lists the ids of quests offered but not yet touched: no task has finished since the
            // offer.
            return activeQuests.FindAll(q => q.QuestState == QuestStateType.New).ConvertAll(q => q.Id);
        }

        /// <summary>
        /// How many quests are done with their rewards still to take.
        /// </summary>
        public int GetCompletedQuestCount()
        {
            return activeQuests.FindAll(q => q.QuestState == QuestStateType.Accomplished).Count;
        }

        public ActiveQuest GetActiveQuest(int questId)
        {
            // Returns null for a quest never offered or loaded.
            return activeQuests.Find(q => q.Id == questId);
        }

        #endregion

        #region Quest flow

        /// <summary>
        /// Offers every quest not yet offered whose requirements now hold.
        /// </summary>
        public void CheckForNewAvailableQuests()
        {
            if (!IsReady())
            {
                return;
            }

            bool changed = false;
            foreach (Quest quest in questCollection.QuestList)
            {
                // Only quests absent from activeQuests are considered, so each quest is offered at
                // most once.
                if (GetActiveQuest(quest.Id) == null && IsAvailable(quest))
                {
                    OfferQuest(quest);
                    changed = true;
                }
            }
            // The expiry pass runs even when nothing was offered. Either kind of change leads to a
            // single Save.
            changed |= CheckSerialQuestExpiration();

            if (changed)
            {
                Save();
            }
        }

        /// <summary>
        /// Accepts a quest whose tasks are all done: it is finished (its rewards are paid by whoever accepts it), the
        /// quests that required it may be offered, and its serial quest is done with its last quest.
        /// </summary>
        public void AcceptQuest(ActiveQuest activeQuest)
        {
            // Accepting is allowed only from Accomplished, so a second call on the same quest, now
            // Finished, only logs a warning.
            if (activeQuest == null || activeQuest.QuestState != QuestStateType.Accomplished)
            {
                SingletonComponent<LogManager>.Instance.logWarning("Only an accomplished quest is accepted: " + (activeQuest == null ? "null" : activeQuest.Id + " is " + activeQuest.QuestState), LogPriority.Normal, "QuestManager", "AcceptQuest");
                return;
            }

            // Set before the offer pass below, so IsAvailable already sees this quest as done and
            // can offer the next quest of its serial quest.
            activeQuest.questInfo.isAccepted = true;
            if (activeQuest.questInfo.IsSerialQuest)
            {
                SerialQuest serialQuest = serialQuestCollection.FindSerialQuestById(activeQuest.questInfo.SerialQuestInfo.Id);
                // Index counts from 1, so it equals Quests.Count only for the last quest. For
                // example, with 3 quest ids, the quest at Index 3 completes the serial quest.
                if (serialQuest != null && serialQuest.Quests.Count == activeQuest.questInfo.SerialQuestInfo.Index)
                {
                    serialQuest.isAccepted = true;
                }
            }
            SingletonComponent<LogManager>.Instance.log("Quest " + activeQuest.Id + " accepted", LogPriority.Normal, "QuestManager", "AcceptQuest");
            activeQuest.ChangeState(QuestStateType.Finished);
            CheckForNewAvailableQuests();
        }

        /// <summary>
        /// The player bought the expired serial quest of the quest (its price and reward are handled by the caller):
        /// the serial quest is done and its quests end.
        /// </summary>
        public void BuyExpiredSerialQuest(ActiveQuest activeQuest)
        {
            if (activeQuest == null || !activeQuest.questInfo.IsSerialQuest)
            {
                SingletonComponent<LogManager>.Instance.logError("Not a quest of a serial quest", LogPriority.High, "QuestManager", "BuyExpiredSerialQuest");
                return;
            }

            SerialQuest serialQuest = serialQuestCollection.FindSerialQuestById(activeQuest.questInfo.SerialQuestInfo.Id);
            // Buying is possible only between the end of Duration and the end of
            // ExpirationDuration. Once bought, isAccepted makes IsExpired false, so a second
            // purchase fails here.
            if (serialQuest == null || !serialQuest.IsExpired() || serialQuest.IsRewardExpired())
            {
                SingletonComponent<LogManager>.Instance.logError("Serial quest " + activeQuest.questInfo.SerialQuestInfo.Id + " can't be bought now", LogPriority.High, "QuestManager", "BuyExpiredSerialQuest");
                return;
            }

            serialQuest.isAccepted = true;
            foreach (int questId in serialQuest.Quests)
            {
                Quest quest = questCollection.FindQuestById(questId);
                if (quest == null)
                {
                    continue;
                }
                // Marked done so IsAvailable never offers a later quest of this serial quest.
                quest.isAccepted = true;
                ActiveQuest serialActiveQuest = GetActiveQuest(questId);
                if (serialActiveQuest == null)
                {
                    // A quest of the series never offered is recorded as Finished with no tasks,
                    // so it is saved and not offered later.
                    serialActiveQuest = new ActiveQuest(quest, QuestStateType.Finished);
                    activeQuests.Add(serialActiveQuest);
                }
                EndTasks(serialActiveQuest);
                // SetState is followed by an explicit notify, and one Save runs after the loop
                // instead of one per quest.
                serialActiveQuest.SetState(QuestStateType.Finished);
                NotifyQuestRefreshed(serialActiveQuest);
            }
            // Saved here because the offer pass below saves only when it changes something.
            Save();
            CheckForNewAvailableQuests();
        }

        private bool IsAvailable(Quest quest)
        {
            // Plain requirements come first. An empty list passes, as RequirementController treats
            // it as met.
            if (!Requirements.CheckRequirements(quest.Requirements))
            {
                return false;
            }
            if (!quest.IsSerialQuest)
            {
                return true;
            }

            SerialQuest serialQuest = serialQuestCollection.FindSerialQuestById(quest.SerialQuestInfo.Id);
            if (serialQuest == null)
            {
                SingletonComponent<LogManager>.Instance.logError("Quest " + quest.Id + " names a missing serial quest " + quest.SerialQuestInfo.Id, LogPriority.High, "QuestManager", "IsAvailable");
                return false;
            }
            // Once its serial quest is done or out of time, no further quest of that series is
            // offered.
            if (serialQuest.isAccepted || serialQuest.IsExpired())
            {
                return false;
            }
            int index = quest.SerialQuestInfo.Index;
            if (index <= 1)
            {
                return true;
            }
            // Quests holds ids in order and Index counts from 1, so the quest before Index n is at
            // position n-2. For example, Index 3 reads Quests[1]. An Index past the list finds no
            // previous quest, so the quest is not available.
            Quest previous = index - 2 < serialQuest.Quests.Count ? questCollection.FindQuestById(serialQuest.Quests[index - 2]) : null;
            return previous != null && previous.isAccepted;
        }

        private void OfferQuest(Quest quest)
        {
            if (quest.IsSerialQuest)
            {
                // IsAvailable already returned false when the serial quest was missing, so it is
                // found here.
                SerialQuest serialQuest = serialQuestCollection.FindSerialQuestById(quest.SerialQuestInfo.Id);
                if (!serialQuest.IsStarted)
                {
                    // The serial quest's clock starts when its first quest is offered. EndDate
                    // counts Duration seconds from this moment.
                    serialQuest.StartDate = Timestamp.GetServerUtcDateTime();
                }
            }

            ActiveQuest activeQuest = new ActiveQuest(quest, QuestStateType.New);
            // With no saved data, each task starts fresh and first counts what the player already
            // has, so it may already be done.
            CreateTasks(activeQuest, null);
            activeQuests.Add(activeQuest);
            SingletonComponent<LogManager>.Instance.log("Quest " + quest.Id + " offered", LogPriority.Normal, "QuestManager", "OfferQuest");

            // When every task is done at offer time, the quest goes straight to Accomplished and
            // its tasks stop being traced. The caller's offer pass then saves.
            if (activeQuest.IsAllTasksCompleted())
            {
                EndTasks(activeQuest);
                activeQuest.SetState(QuestStateType.Accomplished);
            }
            NotifyQuestRefreshed(activeQuest);
        }

        /// <summary>
        /// The tasks and ActiveTaskList lists are filled in step, one entry per TaskInfo. The saved
        /// data, when given, restores each task's state and counters by task id.
        /// </summary>
        private void CreateTasks(ActiveQuest activeQuest, FluxQuestItemData saved)
        {
            foreach (TaskInfo taskInfo in activeQuest.questInfo.Tasks)
            {
                TaskBase task = TaskDataConverter.CreateTask(taskInfo, TaskDataConverter.FindTaskData(saved, taskInfo.Id), OnTaskChange);
                activeQuest.tasks.Add(task);
                activeQuest.ActiveTaskList.Add(task.ActiveTaskInfo);
            }
        }

        private void EndTasks(ActiveQuest activeQuest)
        {
            // Each task is taken out of the TaskTraceService, so it stops counting and no longer
            // calls OnTaskChange.
            foreach (TaskBase task in activeQuest.tasks)
            {
                SingletonComponent<TaskTraceService>.Instance.RemoveActiveTask(task);
            }
        }

        private void OnTaskChange(TaskBase task)
        {
            ActiveQuest activeQuest = activeQuests.Find(q => q.tasks.Contains(task));
            if (activeQuest == null)
            {
                // A task that belongs to no quest is only untraced.
                SingletonComponent<TaskTraceService>.Instance.RemoveActiveTask(task);
                return;
            }

            // A task still READY has only moved its counters, so the quest is saved and shown
            // again without a state change.
            if (task.ActiveTaskInfo.State == TaskState.READY)
            {
                OnQuestChanged(activeQuest);
                return;
            }

            SingletonComponent<TaskTraceService>.Instance.RemoveActiveTask(task);
            SingletonComponent<LogManager>.Instance.log("Task " + task.ActiveTaskInfo.TaskId + " of quest " + activeQuest.Id + " completed", LogPriority.Normal, "QuestManager", "OnTaskChange");
            // A finished task moves the quest to Accomplished when it was the last one. Otherwise
            // the quest moves to Progress the first time, and later finishes are only saved and
            // notified.
            if (activeQuest.IsAllTasksCompleted())
            {
                activeQuest.ChangeState(QuestStateType.Accomplished);
            }
            else if (activeQuest.QuestState != QuestStateType.Progress)
            {
                activeQuest.ChangeState(QuestStateType.Progress);
            }
            else
            {
                OnQuestChanged(activeQuest);
            }
        }

        internal void OnQuestChanged(ActiveQuest activeQuest)
        {
            // Saved before subscribers hear of it.
            Save();
            NotifyQuestRefreshed(activeQuest);
        }

        private void NotifyQuestRefreshed(ActiveQuest activeQuest)
        {
            // Loops over a copy, so a subscriber may subscribe or unsubscribe during
            // QuestRefreshed without breaking the loop.
            foreach (ISubscriber subscriber in subscriberList.ToArray())
            {
                IQuestSubscriber questSubscriber = subscriber as IQuestSubscriber;
                if (questSubscriber != null)
                {
                    questSubscriber.QuestRefreshed(activeQuest);
                }
            }
        }

        #endregion

        #region Serial quest timers

        private void Update()
        {
            if (!IsReady() || Time.time < nextExpirationCheck)
            {
                return;
            }
            // The check runs at most once a second: at Time.time 10.2 the next check waits until
            // 11.2.
            nextExpirationCheck = Time.time + 1f;
            if (CheckSerialQuestExpiration())
            {
                Save();
            }
        }

        /// <summary>
        /// Expires the open quests of each serial quest whose time is out, and ends them when it can no longer be
        /// bought. True when a quest changed.
        /// </summary>
        private bool CheckSerialQuestExpiration()
        {
            bool changed = false;
            foreach (SerialQuest serialQuest in serialQuestCollection.SerialQuestList)
            {
                if (!serialQuest.IsExpired())
                {
                    continue;
                }
                // With Duration 3600 and ExpirationDuration 600, quests become Expired at 3600 s
                // and RewardExpired at 4200 s. A quest already Expired is moved again at that
                // second step.
                QuestStateType state = serialQuest.IsRewardExpired() ? QuestStateType.RewardExpired : QuestStateType.Expired;
                foreach (int questId in serialQuest.Quests)
                {
                    ActiveQuest activeQuest = GetActiveQuest(questId);
                    // Quests never offered, quests already ended, and quests already in the target
                    // state are skipped, so each quest is changed and notified once per step.
                    if (activeQuest == null || activeQuest.IsEndedCompletely() || activeQuest.QuestState == state)
                    {
                        continue;
                    }
                    EndTasks(activeQuest);
                    activeQuest.SetState(state);
                    SingletonComponent<LogManager>.Instance.log("Quest " + questId + " of serial quest " + serialQuest.Id + " is " + state, LogPriority.Normal, "QuestManager", "CheckSerialQuestExpiration");
                    NotifyQuestRefreshed(activeQuest);
                    changed = true;
                }
            }
            return changed;
        }

        #endregion

        #region Data

        private static string QuestKey(int id)
        {
            return id.ToString();
        }

        private static string SerialQuestKey(int id)
        {
            // The enum name is put before the id, so serial quest 12 is kept under "SerialQuest12"
            // while quest 12 is kept under "12", and the two never collide.
            return QuestType.SerialQuest + id.ToString();
        }

        private void LoadQuests()
        {
            FluxQuestsData data = SingletonComponent<DataManager>.Instance.GetFluxData<FluxQuestsData>(DocumentKey);
            foreach (SerialQuest serialQuest in serialQuestCollection.SerialQuestList)
            {
                FluxQuestItemData saved;
                if (data.Quests.TryGetValue(SerialQuestKey(serialQuest.Id), out saved))
                {
                    // A serial quest is restored only when its entry exists. An unstarted one
                    // keeps a null StartDate.
                    serialQuest.isAccepted = saved.QuestState == (int)QuestStateType.Finished;
                    serialQuest.StartDate = DateTimeOffset.FromUnixTimeSeconds(saved.StartTime).UtcDateTime;
                }
            }

            foreach (FluxQuestItemData saved in data.Quests.Values)
            {
                // Entries of other types, such as serial quests and achievements, are skipped in
                // this loop.
                if (saved.QuestType != (int)QuestType.Quest)
                {
                    continue;
                }
                Quest quest = questCollection.FindQuestById(saved.Id);
                if (quest == null)
                {
                    SingletonComponent<LogManager>.Instance.logWarning("Saved quest " + saved.Id + " is no longer in the collection", LogPriority.Normal, "QuestManager", "LoadQuests");
                    continue;
                }

                ActiveQuest activeQuest = new ActiveQuest(quest, (QuestStateType)saved.QuestState);
                // Restored so IsAvailable can offer the next quest of a serial quest after a
                // reload.
                quest.isAccepted = activeQuest.QuestState == QuestStateType.Finished;
                // Ended and expired quests get plain ActiveTasks carrying their saved states.
                // Nothing is traced for them, and their tasks list stays empty.
                if (activeQuest.IsEndedCompletely() || activeQuest.QuestState == QuestStateType.Expired)
                {
                    foreach (TaskInfo taskInfo in quest.Tasks)
                    {
                        ActiveTask activeTask = new ActiveTask(taskInfo);
                        FluxTaskItemData taskData = TaskDataConverter.FindTaskData(saved, taskInfo.Id);
                        // A task missing from the saved entry is shown as READY.
                        activeTask.State = taskData != null ? (TaskState)taskData.TaskState : TaskState.READY;
                        activeQuest.ActiveTaskList.Add(activeTask);
                    }
                }
                else
                {
                    // Open quests get live tasks again. A reach task counts its total again, and a
                    // task still READY goes back to the TaskTraceService.
                    CreateTasks(activeQuest, saved);
                }
                activeQuests.Add(activeQuest);
            }
            SingletonComponent<LogManager>.Instance.log(activeQuests.Count + " quests loaded", LogPriority.Normal, "QuestManager", "LoadQuests");
        }

        protected override void SaveFluxData(bool isImmediate)
        {
            // Entries are written by key into the existing document. An entry for a quest no
            // longer in activeQuests is left as it was.
            FluxQuestsData data = SingletonComponent<DataManager>.Instance.GetFluxData<FluxQuestsData>(DocumentKey);
            foreach (ActiveQuest activeQuest in activeQuests)
            {
                FluxQuestItemData questData = new FluxQuestItemData();
                questData.Id = activeQuest.Id;
                questData.QuestType = (int)QuestType.Quest;
                // The obsolete type field mirrors QuestType.
                questData.TypeObsolete = questData.QuestType;
                questData.QuestState = (int)activeQuest.QuestState;
                foreach (ActiveTask activeTask in activeQuest.ActiveTaskList)
                {
                    questData.Tasks.Add(TaskDataConverter.ToData(activeTask));
                }
                data.Quests[QuestKey(activeQuest.Id)] = questData;
            }

            foreach (SerialQuest serialQuest in serialQuestCollection.SerialQuestList)
            {
                if (!serialQuest.IsStarted)
                {
                    continue;
                }
                FluxQuestItemData serialData = new FluxQuestItemData();
                serialData.Id = serialQuest.Id;
                serialData.QuestType = (int)QuestType.SerialQuest;
                serialData.TypeObsolete = serialData.QuestType;
                // The states are checked in order: Finished if done, then RewardExpired, then
                // Expired, else Active. On load, only Finished is read back, as isAccepted.
                serialData.QuestState = (int)(serialQuest.isAccepted ? QuestStateType.Finished : serialQuest.IsRewardExpired() ? QuestStateType.RewardExpired : serialQuest.IsExpired() ? QuestStateType.Expired : QuestStateType.Active);
                // StartDate has a value here because unstarted serial quests were skipped. Unix
                // seconds drop the fraction of a second, and LoadQuests turns them back with
                // FromUnixTimeSeconds.
                serialData.StartTime = new DateTimeOffset(DateTime.SpecifyKind(serialQuest.StartDate.Value, DateTimeKind.Utc)).ToUnixTimeSeconds();
                data.Quests[SerialQuestKey(serialQuest.Id)] = serialData;
            }

            SingletonComponent<DataManager>.Instance.SyncFluxData(DocumentKey, data, isImmediate);
        }

        #endregion
    }
}
