using System.Collections.Generic;

namespace com.calnero.core.objective
{
    /// <summary>
    /// A task the player is doing: its TaskInfo, its state and its counters ("Target" counts toward the task's
    /// target quantity).
    /// </summary>
    public class ActiveTask
    {
        public TaskInfo TaskInfo;
        public TaskState State;

        private readonly Dictionary<string, int> counters = new Dictionary<string, int>();

        public ActiveTask(TaskInfo taskInfo)
        {
            TaskInfo = taskInfo;
        }

        public int TaskId
        {
            get { return TaskInfo.Id; }
        }

        public Dictionary<string, int> Counters
        {
            get { return counters; }
        }

        /// <summary>
        /// Adds the value to the counter, which starts at zero.
        /// </summary>
        public void AddTaskCounter(string key, int value)
        {
            counters[key] = GetTaskCounter(key) + value;
        }

        public void IncreaseTaskCounter(string key, int value)
        {
            if (State != TaskState.READY)
            {
                return;
            }
            AddTaskCounter(key, value);
        }

        public void SetTaskCounter(string key, int value)
        {
            counters[key] = value;
        }

        public int GetTaskCounter(string key)
        {
            int value;
            return counters.TryGetValue(key, out value) ? value : 0;
        }
    }
}
