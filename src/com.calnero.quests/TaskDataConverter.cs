using System.Collections.Generic;
using com.calnero.core.objective;
using com.calnero.tracer;
using FluxCore.DataGenerator;

namespace com.calnero.quests
{
    /// <summary>
    /// Makes the tasks of a quest or achievement, new or as the player's Quests document kept them, and writes them
    /// back to it.
    /// </summary>
    internal static class TaskDataConverter
    {
        /// <summary>
        /// The task of the TaskInfo: restored from its saved data if there is any (a reach task counts its total
        /// again), otherwise new, having counted what the player already has. A task still counting is handed to
        /// the TaskTraceService.
        /// </summary>
        public static TaskBase CreateTask(TaskInfo taskInfo, FluxTaskItemData saved, System.Action<TaskBase> onTaskChange)
        {
            ActiveTask activeTask = new ActiveTask(taskInfo);
            TaskBase task = TaskFactory.CreateTask(activeTask);
            if (saved != null)
            {
                activeTask.State = (TaskState)saved.TaskState;
                foreach (KeyValuePair<string, int> counter in saved.Counters)
                {
                    activeTask.SetTaskCounter(counter.Key, counter.Value);
                }
            }

            if (activeTask.State == TaskState.READY && (saved == null || task.IsReach))
            {
                activeTask.Counters.Clear();
                task.PreProcess();
                task.RefreshTaskState();
            }

            if (activeTask.State == TaskState.READY)
            {
                FluxCore.SingletonComponent<TaskTraceService>.Instance.AddActiveTask(task, onTaskChange);
            }
            return task;
        }

        public static FluxTaskItemData ToData(ActiveTask activeTask)
        {
            FluxTaskItemData data = new FluxTaskItemData();
            data.Id = activeTask.TaskId;
            data.TaskState = (int)activeTask.State;
            data.IsCompletedObsolete = activeTask.State == TaskState.READY ? 0 : 1;
            data.Counters = new Dictionary<string, int>(activeTask.Counters);
            return data;
        }

        public static FluxTaskItemData FindTaskData(FluxQuestItemData questData, int taskId)
        {
            return questData == null ? null : questData.Tasks.Find(t => t.Id == taskId);
        }
    }
}
