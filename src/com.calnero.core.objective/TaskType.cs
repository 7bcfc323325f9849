using System.Collections.Generic;
using System.Xml.Serialization;
using com.calnero.tracer;

namespace com.calnero.core.objective
{
    /// <summary>
    /// A task type (a TaskTypes name) and the inputs that advance its tasks.
    /// </summary>
    public class TaskType
    {
        public string Name;

        [XmlArray("Inputs")]
        [XmlArrayItem("Input")]
        public List<TaskTypes> Inputs = new List<TaskTypes>();
    }

    [XmlRoot("TaskTypeCollection")]
    public class TaskTypeCollection
    {
        [XmlElement("TaskType")]
        public List<TaskType> TaskTypeList = new List<TaskType>();

        public TaskType GetTaskType(string name)
        {
            return TaskTypeList.Find(t => t.Name == name);
        }
    }
}
