using System.Collections;
using com.calnero.managers;
using com.calnero.tracer;

namespace com.calnero.core.objective
{
    /// <summary>
    /// Knows which inputs advance the tasks of each type, from the TaskTypes collection: a type listed there is
    /// advanced by the inputs it lists, any other type by the input of its own name.
    /// </summary>
    public class TaskTypeService : BaseManager<TaskTypeService>
    {
        private TaskTypeCollection taskTypeCollection = new TaskTypeCollection();

        protected override IEnumerator InitializeManager()
        {
            ReadCollection<TaskTypeCollection>("TaskTypes", collection =>
            {
                if (collection != null)
                {
                    taskTypeCollection = collection;
                }
            });
            yield return new UnityEngine.WaitWhile(IsWaitingAnyAsset);
            SetManagerReady();
        }

        public bool IsAdvancedBy(string taskTypeName, TaskTypes input)
        {
            TaskType taskType = taskTypeCollection.GetTaskType(taskTypeName);
            if (taskType != null)
            {
                return taskType.Inputs.Contains(input);
            }
            return taskTypeName == input.ToString();
        }
    }
}
