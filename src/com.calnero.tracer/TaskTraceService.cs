using System;
using System.Collections.Generic;
using com.calnero.core.objective;
using FluxCore;

namespace com.calnero.tracer
{
    /// <summary>
    /// Hands the game's task inputs to the active tasks: an input advances every task still counting whose type it
    /// advances (TaskTypeService) and whose parameters it matches (the task's TaskCallBack). The owner of a task
    /// (QuestManager, AchievementManager) is told when one of its tasks changed.
    /// </summary>
    public class TaskTraceService : SingletonComponent<TaskTraceService>
    {
        private readonly Dictionary<TaskBase, Action<TaskBase>> activeTasks = new Dictionary<TaskBase, Action<TaskBase>>();

        public void DataInputForActiveTask(TaskTypes type, params string[] keyValues)
        {
            Dictionary<string, string> valueDict = TraceService.ToDictionary(keyValues);
            SingletonComponent<LogManager>.Instance.log("Task input " + type, LogPriority.Low, "TaskTraceService", "DataInputForActiveTask");

            TaskTypeService taskTypeService = SingletonComponent<TaskTypeService>.Instance;
            foreach (KeyValuePair<TaskBase, Action<TaskBase>> entry in new List<KeyValuePair<TaskBase, Action<TaskBase>>>(activeTasks))
            {
                TaskBase task = entry.Key;
                ActiveTask activeTask = task.ActiveTaskInfo;
                if (activeTask.State != TaskState.READY || !taskTypeService.IsAdvancedBy(activeTask.TaskInfo.Type, type))
                {
                    continue;
                }

                int countBefore = activeTask.GetTaskCounter(TaskBase.TargetKey);
                task.TaskCallBack(valueDict);
                if (activeTask.State != TaskState.READY || activeTask.GetTaskCounter(TaskBase.TargetKey) != countBefore)
                {
                    entry.Value(task);
                }
            }
        }

        /// <summary>
        /// The task counts the inputs from now on; its owner is told through onTaskChange.
        /// </summary>
        public void AddActiveTask(TaskBase task, Action<TaskBase> onTaskChange)
        {
            activeTasks[task] = onTaskChange;
        }

        public void RemoveActiveTask(TaskBase task)
        {
            activeTasks.Remove(task);
        }
    }
}
