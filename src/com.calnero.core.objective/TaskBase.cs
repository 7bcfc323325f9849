using System;
using System.Collections.Generic;
using FluxCore;
using UnityEngine;

namespace com.calnero.core.objective
{
    /// <summary>
    /// The base of every task: it reads its parameters from its TaskInfo, counts the inputs the TaskTraceService
    /// hands it and completes when its "Target" counter reaches its target quantity. A task of a type without a class
    /// of its own is a plain TaskBase: an input advances it when it carries every parameter of the task with the
    /// task's value ("Any" or "All" accepts any value), by the input's "Target" if it has one, by one otherwise.
    /// The Task… classes refine the parameters, the counting and the guidance.
    /// </summary>
    public class TaskBase
    {
        public const string TargetKey = "Target";

        public ActiveTask ActiveTaskInfo;
        public Dictionary<string, string> parameters = new Dictionary<string, string>();

        /// <summary>
        /// Reach tasks count a total the game keeps (a score, the home value): they count it again from that total
        /// each time they are loaded, instead of keeping their saved count.
        /// </summary>
        protected virtual bool IsReachTask
        {
            get { return false; }
        }

        internal bool IsReach
        {
            get { return IsReachTask; }
        }

        public int TargetQuantity
        {
            get
            {
                int target;
                string value;
                if (parameters.TryGetValue(TargetKey, out value) && int.TryParse(value, out target))
                {
                    return target;
                }
                return 1;
            }
        }

        public virtual void PrepareParameters()
        {
            parameters.Clear();
            foreach (var parameter in ActiveTaskInfo.TaskInfo.TaskParameters)
            {
                parameters[parameter.Key] = parameter.Value;
            }
        }

        /// <summary>
        /// Counts what the player already has when the task starts (an unlocked room, the friends made…).
        /// </summary>
        public virtual void PreProcess()
        {
        }

        public virtual void TaskCallBack(Dictionary<string, string> valueDict)
        {
            if (valueDict == null)
            {
                return;
            }

            foreach (KeyValuePair<string, string> parameter in parameters)
            {
                if (parameter.Key == TargetKey)
                {
                    continue;
                }
                if (!IsAnyValue(parameter.Value) && !CheckDictionaryWithLocalValue(valueDict, parameter.Key, parameter.Value))
                {
                    return;
                }
            }

            int amount = 1;
            string inputAmount;
            if (valueDict.TryGetValue(TargetKey, out inputAmount) && !int.TryParse(inputAmount, out amount))
            {
                SingletonComponent<LogManager>.Instance.logWarning("Target of the input is not a number: " + inputAmount, LogPriority.Low, GetType().Name, "TaskCallBack");
                return;
            }

            ActiveTaskInfo.IncreaseTaskCounter(TargetKey, amount);
            RefreshTaskState();
        }

        public virtual void RefreshTaskState()
        {
            if (ActiveTaskInfo.State == TaskState.READY && ActiveTaskInfo.GetTaskCounter(TargetKey) >= TargetQuantity)
            {
                ActiveTaskInfo.State = TaskState.COMPLETED;
            }
        }

        public virtual void ShowGuidance()
        {
            SingletonComponent<LogManager>.Instance.log("No guidance for " + ActiveTaskInfo.TaskInfo.Type, LogPriority.Low, GetType().Name, "ShowGuidance");
        }

        /// <summary>
        /// The replacements of the task's localized text: name, value, name, value…
        /// </summary>
        public virtual string[] GetTranslationParameters()
        {
            return new string[] { TargetKey, TargetQuantity.ToString() };
        }

        public string GetParameterValueWithKey(string key)
        {
            string value;
            if (parameters.TryGetValue(key, out value))
            {
                return value;
            }
            SingletonComponent<LogManager>.Instance.logError("Task " + ActiveTaskInfo.TaskId + " has no parameter " + key, LogPriority.Normal, GetType().Name, "GetParameterValueWithKey");
            return string.Empty;
        }

        /// <summary>
        /// Whether the input has the key with the local value, alone or among the values it joins with '-'.
        /// </summary>
        public bool CheckDictionaryWithLocalValue(Dictionary<string, string> valueDict, string key, string localValue)
        {
            string value;
            if (valueDict == null || localValue == null || !valueDict.TryGetValue(key, out value) || value == null)
            {
                return false;
            }
            return value == localValue || Array.IndexOf(value.Split('-'), localValue) >= 0;
        }

        public float GetTaskPercentage()
        {
            if (ActiveTaskInfo.State != TaskState.READY)
            {
                return 1f;
            }
            return Mathf.Clamp01((float)ActiveTaskInfo.GetTaskCounter(TargetKey) / Mathf.Max(1, TargetQuantity));
        }

        public string GetTargetText()
        {
            int count = ActiveTaskInfo.State != TaskState.READY ? TargetQuantity : Mathf.Min(ActiveTaskInfo.GetTaskCounter(TargetKey), TargetQuantity);
            return FluxUtils.stringArrayToString(count, "/", TargetQuantity);
        }

        private static bool IsAnyValue(string value)
        {
            return value == "Any" || value == "All";
        }
    }
}
