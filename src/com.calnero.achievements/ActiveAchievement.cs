using System.Collections.Generic;
using com.calnero.core.objective;

namespace com.calnero.achievements
{
    /// <summary>
    /// An achievement of the player: its tiers count together; a completed tier waits for the player to take its
    /// rewards, and the achievement is complete when every tier is done.
    /// </summary>
    public class ActiveAchievement
    {
        public Achievement achievementInfo;
        public List<TaskBase> TaskDetails = new List<TaskBase>();

        public ActiveAchievement(Achievement achievement)
        {
            achievementInfo = achievement;
        }

        public int Id
        {
            get { return achievementInfo.Id; }
        }

        public AchievementState state
        {
            get
            {
                return TaskDetails.TrueForAll(t => t.ActiveTaskInfo.State != TaskState.READY) ? AchievementState.COMPLETE : AchievementState.IN_PROGRESS;
            }
        }

        /// <summary>
        /// The first tier whose rewards are not yet taken: done and waiting, or still counting. The last tier once
        /// all are taken.
        /// </summary>
        public ActiveTask GetFirstActiveTask()
        {
            TaskBase task = TaskDetails.Find(t => t.ActiveTaskInfo.State != TaskState.ACCEPTED);
            if (task == null && TaskDetails.Count > 0)
            {
                task = TaskDetails[TaskDetails.Count - 1];
            }
            return task == null ? null : task.ActiveTaskInfo;
        }

        public bool HaveTaskToAccept()
        {
            return TaskDetails.Exists(t => t.ActiveTaskInfo.State == TaskState.COMPLETED);
        }

        public int GetCompletedTaskCount()
        {
            return TaskDetails.FindAll(t => t.ActiveTaskInfo.State != TaskState.READY).Count;
        }

        internal int GetUnclaimedTaskCount()
        {
            return TaskDetails.FindAll(t => t.ActiveTaskInfo.State == TaskState.COMPLETED).Count;
        }
    }

    /// <summary>
    /// The player's achievements.
    /// </summary>
    public class ActiveAchievementCollection
    {
        public List<ActiveAchievement> ActiveAchievementList = new List<ActiveAchievement>();

        internal System.Predicate<ActiveAchievement> isVisible = a => true;

        /// <summary>
        /// The achievements whose requirements hold.
        /// </summary>
        public List<ActiveAchievement> GetVisibleActiveAchievements()
        {
            return ActiveAchievementList.FindAll(isVisible);
        }
    }
}
