using System.Collections.Generic;
using com.calnero.core.objective;
using FluxCore;

namespace com.calnero.quests
{
    /// <summary>
    /// A quest offered to the player: its state and its tasks.
    /// </summary>
    public class ActiveQuest
    {
        public Quest questInfo;
        public List<ActiveTask> ActiveTaskList = new List<ActiveTask>();

        internal readonly List<TaskBase> tasks = new List<TaskBase>();

        private QuestStateType questState;

        public ActiveQuest(Quest quest, QuestStateType state)
        {
            questInfo = quest;
            questState = state;
        }

        public int Id
        {
            get { return questInfo.Id; }
        }

        public QuestStateType QuestState
        {
            get { return questState; }
        }

        /// <summary>
        /// Moves the quest to the state; the QuestManager saves it and tells its subscribers.
        /// </summary>
        public void ChangeState(QuestStateType state)
        {
            if (questState == state)
            {
                return;
            }
            questState = state;
            if (SingletonComponent<QuestManager>.IsManagerActive())
            {
                SingletonComponent<QuestManager>.Instance.OnQuestChanged(this);
            }
        }

        internal void SetState(QuestStateType state)
        {
            questState = state;
        }

        /// <summary>
        /// Nothing more can happen to the quest: its rewards were paid, or its serial quest can no longer be bought.
        /// </summary>
        public bool IsEndedCompletely()
        {
            return questState == QuestStateType.Finished || questState == QuestStateType.RewardExpired;
        }

        public bool IsAllTasksCompleted()
        {
            return ActiveTaskList.TrueForAll(t => t.State != TaskState.READY);
        }
    }
}
