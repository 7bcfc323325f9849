/*
 * Tests QuestTimerUI and TaskUI on bare GameObjects, each with only the child widgets it reads,
 * without starting any manager. The timer test follows one serial quest through four phases: not
 * started, running, its buy window, and over. The task test checks the progress text, bar and
 * completed mark for an unfinished and a completed task.
 */
using System.Collections.Generic;
using com.calnero.core.objective;
using com.calnero.quests;
using FluxCore.Adaptors;
using UnityEngine;
using Xunit;

public class QuestTimerAndTaskUITests
{
    public QuestTimerAndTaskUITests()
    {
        EngineLoop.Reset();
    }

    [Fact]
    public void SerialQuestClockRunsThenCountsTheBuyWindowThenStops()
    {
        GameObject timerObject = new GameObject("Timer");
        UILabel label = NGUITools.AddChild(timerObject).AddComponent<UILabel>();
        QuestTimerUI timer = timerObject.AddComponent<QuestTimerUI>();
        // Duration is 3 and ExpirationDuration is 2, which match the labels "00:03" during the run
        // and "00:02" in the buy window.
        var serialQuest = new SerialQuest { Id = 1, Duration = 3, ExpirationDuration = 2 };

        timer.SetSerialQuest(serialQuest);
        // With no StartDate set, the timer shows the full duration.
        Assert.Equal("00:03", label.text);

        serialQuest.StartDate = Timestamp.GetServerUtcDateTime();
        timer.SetSerialQuest(serialQuest);
        Assert.Equal("00:03", label.text);

        Assert.True(EngineLoop.RunUntil(() => serialQuest.IsExpired(), 1000));
        EngineLoop.RunFrame();
        // Once the quest expires, the label switches to the buy window's length.
        Assert.Equal("00:02", label.text);

        Assert.True(EngineLoop.RunUntil(() => serialQuest.IsRewardExpired(), 1000));
        EngineLoop.RunFrames(2);
        Assert.Equal("00:00", label.text);
        EngineLoop.RunFrames(10);
        // After the reward expires, the label holds at 00:00 and the timer stays visible.
        Assert.True(timerObject.activeSelf);

        serialQuest.isAccepted = true;
        timer.SetSerialQuest(serialQuest);
        // Only an accepted serial quest hides the timer.
        Assert.False(timerObject.activeSelf);
    }

    [Fact]
    public void TaskShowsHowFarThePlayerIs()
    {
        GameObject taskObject = new GameObject("Task");
        TaskUI taskUI = taskObject.AddComponent<TaskUI>();
        taskUI.progressLabel = NGUITools.AddChild(taskObject).AddComponent<UILabel>();
        taskUI.progressBar = NGUITools.AddChild(taskObject).AddComponent<UIProgressBar>();
        taskUI.completedMark = NGUITools.AddChild(taskObject);
        var info = new TaskInfo { Id = 7, Type = "TaskPlayXGameYTimes" };
        info.TaskParameters.Add(new com.calnero.xml.KeyValue<string, string> { Key = "Target", Value = "5" });
        var activeTask = new ActiveTask(info) { State = TaskState.READY };
        // A counter of 3 against a target of 5 gives "3/5" and a bar value of 3 / 5 = 0.6.
        activeTask.AddTaskCounter("Target", 3);
        taskUI.activeTask = activeTask;

        taskUI.ResetInformation();
        Assert.Equal("3/5", taskUI.progressLabel.text);
        Assert.Equal(0.6f, taskUI.progressBar.value, 3);
        Assert.False(taskUI.completedMark.activeSelf);

        activeTask.State = TaskState.COMPLETED;
        taskUI.ResetInformation();
        // A COMPLETED task shows its target even though the counter is still 3.
        Assert.Equal("5/5", taskUI.progressLabel.text);
        Assert.True(taskUI.completedMark.activeSelf);
    }
}
