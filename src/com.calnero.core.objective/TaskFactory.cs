using System;
using System.Collections.Generic;
using FluxCore;

namespace com.calnero.core.objective
{
    /// <summary>
    /// Makes the task object of a task type: the class registered for the type, or a plain TaskBase for a type
    /// registered without a class of its own.
    /// </summary>
    public static class TaskFactory
    {
        private static readonly Dictionary<string, Type> taskTypes = new Dictionary<string, Type>();

        public static void RegisterTaskType(string taskTypeName, Type taskClass)
        {
            if (taskClass != null && !typeof(TaskBase).IsAssignableFrom(taskClass))
            {
                SingletonComponent<LogManager>.Instance.logError(taskClass.Name + " is not a task", LogPriority.High, "TaskFactory", "RegisterTaskType");
                return;
            }
            taskTypes[taskTypeName] = taskClass ?? typeof(TaskBase);
        }

        /// <summary>
        /// The task of the active task's type, its parameters prepared.
        /// </summary>
        public static TaskBase CreateTask(ActiveTask activeTask)
        {
            Type taskClass;
            if (!taskTypes.TryGetValue(activeTask.TaskInfo.Type ?? string.Empty, out taskClass))
            {
                SingletonComponent<LogManager>.Instance.logWarning("Unregistered task type " + activeTask.TaskInfo.Type + ", task " + activeTask.TaskId + " counts as a plain task", LogPriority.Normal, "TaskFactory", "CreateTask");
                taskClass = typeof(TaskBase);
            }

            TaskBase task = (TaskBase)Activator.CreateInstance(taskClass);
            task.ActiveTaskInfo = activeTask;
            task.PrepareParameters();
            return task;
        }
    }
}
