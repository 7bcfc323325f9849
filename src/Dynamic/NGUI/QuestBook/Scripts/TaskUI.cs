using com.calnero.core.objective;
using FluxCore;
using UnityEngine;

/// <summary>
/// One task of a quest in its pop-up: the task's text (its type's localization key, with its parameters), how far
/// the player is (3/5 and a bar) and a mark once it is done.
/// </summary>
public class TaskUI : MonoBehaviour
{
    public ActiveTask activeTask;

    public LocalizedLabelUI description;

    public UILabel progressLabel;

    public UIProgressBar progressBar;

    public GameObject completedMark;

    public void ResetInformation()
    {
        if (activeTask == null || activeTask.TaskInfo == null)
        {
            SingletonComponent<LogManager>.Instance.logError("TaskUI has no task to show", LogPriority.Normal, "TaskUI", "ResetInformation");
            return;
        }

        TaskBase task = TaskFactory.CreateTask(activeTask);
        if (description != null)
        {
            description.SetLocalizationTextKey(activeTask.TaskInfo.Type, task.GetTranslationParameters());
        }
        if (progressLabel != null)
        {
            progressLabel.text = task.GetTargetText();
        }
        if (progressBar != null)
        {
            progressBar.value = task.GetTaskPercentage();
        }
        if (completedMark != null)
        {
            completedMark.SetActive(activeTask.State != TaskState.READY);
        }
    }
}
