/*
 * Drives the quest and achievement managers directly, without any screen, by feeding them the task
 * inputs the game's shops report. Each test instance resets the engine loop and gets its own
 * temporary data folder. StartQuests brings up the services and waits until both managers report
 * ready. Tests then send inputs through TaskTraceService and check quest states, task counters and
 * unclaimed achievement rewards. The last test builds a single task through TaskFactory and starts
 * no manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.calnero.achievements;
using com.calnero.core.objective;
using com.calnero.quests;
using com.calnero.tracer;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using Xunit;

public class QuestTests
{
    /// <summary>
    /// Collects every task passed to AchievementManager.OnTaskComplete once a test subscribes.
    /// xUnit makes a new instance for each test, so the list starts empty every time.
    /// </summary>
    private readonly List<TaskBase> completedAchievementTasks = new List<TaskBase>();

    public QuestTests()
    {
        EngineLoop.Reset();
        // A new GUID makes the folder unique, so no test can load progress another test saved.
        Application.SetDataFolder(Path.Combine(Path.GetTempPath(), "quests-" + Guid.NewGuid().ToString("N")));
        // these tests start the two managers without the rest of the game that InitializeManagers makes them wait for
        QuestManager.IsDependenciesReady = null;
        AchievementManager.IsDependenciesReady = null;
    }

    // What InitializeManagers does for the quests: data, collections, task types, then the two managers.
    private static void StartQuests()
    {
        ConnectionManager.Instance.enabled = true;
        AssetBundleManager.Instance.SetSourceTypes(ServerSourceAddress.Rel, XmlSourceType.Bundle, "");
        // Registers each TaskTypes name with the class of the same name in TaskBase's assembly.
        // Assembly.GetType returns null when no such class exists, so that name is registered with
        // null.
        foreach (TaskTypes type in Enum.GetValues(typeof(TaskTypes)))
        {
            TaskFactory.RegisterTaskType(type.ToString(), typeof(TaskBase).Assembly.GetType(type.ToString()));
        }
        TaskTypeService.Instance.enabled = true;
        TraceService.Instance.enabled = true;
        QuestManager.Instance.requirementController = new RequirementController();
        // Both managers share one RequirementController rather than each having its own.
        AchievementManager.Instance.requirementController = QuestManager.Instance.requirementController;
        // Fails the test if both managers are not ready within the bound of 100 given to RunUntil.
        Assert.True(EngineLoop.RunUntil(() => QuestManager.Instance.IsReady() && AchievementManager.Instance.IsReady(), 100));
    }

    // The inputs the wardrobe shop reports for one purchase (WardrobeManager.BuyCustomizableItemQuestInputs).
    private static void BuyDress(string name)
    {
        // One purchase is reported as two inputs: the item's name for BuyCustomizableItem tasks,
        // then its type, "Dress", for BuyCustomizableItemType tasks.
        TaskTraceService.Instance.DataInputForActiveTask(TaskTypes.BuyCustomizableItem, "WearableItem", name);
        TaskTraceService.Instance.DataInputForActiveTask(TaskTypes.BuyCustomizableItemType, "CustomizableItemType", "Dress");
    }

    private static ActiveQuest Quest(int id)
    {
        return QuestManager.Instance.GetActiveQuest(id);
    }

    [Fact]
    public void TheSamePurchaseCountsForTheAchievementAndItsRewardWaitsToBeTaken()
    {
        StartQuests();
        // Subscribes List.Add, so each achievement task that completes is recorded in order.
        AchievementManager.Instance.OnTaskComplete += completedAchievementTasks.Add;
        ActiveAchievement fashion = AchievementManager.Instance.ActiveAchievementCollection.GetVisibleActiveAchievements().Find(a => a.Id == 1);

        BuyDress("evlevo_dress_shirt_01");

        // One purchase completes exactly one task, the first tier, 10001, which then waits to be
        // accepted.
        Assert.Single(completedAchievementTasks);
        Assert.True(fashion.HaveTaskToAccept());
        Assert.Equal(1, AchievementManager.Instance.GetUnclaimedRewardCount());
        Assert.Equal(10001, fashion.GetFirstActiveTask().TaskId);

        // Accepting claims the tier. The unclaimed count drops from 1 to 0, and 10002 becomes the
        // first active task.
        AchievementManager.Instance.AcceptFirstActiveTask(fashion);

        Assert.Equal(0, AchievementManager.Instance.GetUnclaimedRewardCount());
        Assert.Equal(10002, fashion.GetFirstActiveTask().TaskId);
        TaskBase secondTier = fashion.TaskDetails.Find(t => t.ActiveTaskInfo.TaskId == 10002);
        // The next tier reads 1/5 rather than 0/5, so the same purchase already counts toward it.
        Assert.Equal("1/5", secondTier.GetTargetText());
        Assert.Equal(AchievementState.IN_PROGRESS, fashion.state);
    }

    [Fact]
    public void AnInputOfAnotherTypeDoesNotCount()
    {
        StartQuests();

        // Same item name, but a wear input. Task 101 counts only buy inputs, so the quest stays
        // NEW with a counter of 0.
        TaskTraceService.Instance.DataInputForActiveTask(TaskTypes.WearCustomizableItem, "WearableItem", "evlevo_dress_shirt_01");

        Assert.Equal(QuestStateType.NEW, Quest(1).QuestState);
        Assert.Equal(0, Quest(1).ActiveTaskList.Find(t => t.TaskId == 101).GetTaskCounter("Target"));
    }

    [Fact]
    public void OnlyAnAccomplishedQuestIsAccepted()
    {
        StartQuests();

        // Quest 1's tasks are not done, so accepting it changes nothing and quest 2 is never made
        // active.
        QuestManager.Instance.AcceptQuest(Quest(1));

        Assert.Equal(QuestStateType.NEW, Quest(1).QuestState);
        Assert.False(QuestManager.Instance.questCollection.FindQuestById(1).isAccepted);
        Assert.Null(Quest(2));
    }

    [Fact]
    public void ASerialQuestExpiresOnItsTimerAndCanBeBoughtUntilItsRewardExpires()
    {
        StartQuests();
        SerialQuest serialQuest = QuestManager.Instance.serialQuestCollection.FindSerialQuestById(1);
        Assert.Equal(QuestStateType.NEW, Quest(11).QuestState);
        Assert.Null(Quest(12));

        float step = EngineLoop.FrameStep;
        try
        {
            // Each frame advances the clock by 3600. This runs 25 frames past the serial quest's
            // duration but not past its reward's expiry.
            EngineLoop.FrameStep = 3600f;
            EngineLoop.RunFrames(25);
        }
        finally
        {
            // The finally block puts the step back even if a frame throws.
            EngineLoop.FrameStep = step;
        }

        Assert.True(serialQuest.IsExpired());
        Assert.False(serialQuest.IsRewardExpired());
        Assert.Equal(QuestStateType.Expired, Quest(11).QuestState);
        // An expired quest ignores inputs, so its first task's counter stays 0.
        TaskTraceService.Instance.DataInputForActiveTask(TaskTypes.BuyDecorationItems, "DecorativeItem", "sofa_01");
        Assert.Equal(0, Quest(11).ActiveTaskList[0].GetTaskCounter("Target"));

        // Buying the expired quest marks it accepted, and both quest 11 and quest 12 end
        // completely.
        QuestManager.Instance.BuyExpiredSerialQuest(Quest(11));

        Assert.True(serialQuest.isAccepted);
        Assert.True(Quest(11).IsEndedCompletely());
        Assert.True(Quest(12).IsEndedCompletely());
    }

    [Fact]
    public void APlainTaskCountsTheInputsTargetAndMatchesOneOfItsJoinedValues()
    {
        TaskInfo info = new TaskInfo { Id = 7, Type = "PLACE_CATEGORY_DECORATIVE_ITEM_TO_HOME" };
        info.TaskParameters.Add(new com.calnero.xml.KeyValue<string, string>("CategoryName", "Sofa"));
        info.TaskParameters.Add(new com.calnero.xml.KeyValue<string, string>("Target", "5"));
        TaskFactory.RegisterTaskType(info.Type, null);
        TaskBase task = TaskFactory.CreateTask(new ActiveTask(info));

        // Each CategoryName is split on "-" and matched against "Sofa". "Chair-Table" adds
        // nothing. "Lamp-Sofa" adds 1, because with no Target key an input counts once.
        task.TaskCallBack(new Dictionary<string, string> { { "CategoryName", "Chair-Table" } });
        task.TaskCallBack(new Dictionary<string, string> { { "CategoryName", "Lamp-Sofa" } });
        // An input's Target value is added as its amount: 1 + 3 = 4, which is below 5, so the task
        // is READY at 4/5 = 0.8.
        task.TaskCallBack(new Dictionary<string, string> { { "CategoryName", "Sofa" }, { "Target", "3" } });

        Assert.Equal(4, task.ActiveTaskInfo.GetTaskCounter("Target"));
        Assert.Equal(TaskState.READY, task.ActiveTaskInfo.State);
        Assert.Equal(0.8f, task.GetTaskPercentage(), 3);

        // Adding 4 gives 8, which is at least 5, so the task is COMPLETED. The next input is not
        // counted and the counter stays 8.
        task.TaskCallBack(new Dictionary<string, string> { { "CategoryName", "Sofa" }, { "Target", "4" } });
        task.TaskCallBack(new Dictionary<string, string> { { "CategoryName", "Sofa" } });

        Assert.Equal(TaskState.COMPLETED, task.ActiveTaskInfo.State);
        Assert.Equal(8, task.ActiveTaskInfo.GetTaskCounter("Target"));
        // The target text is capped at the target: 5/5, not 8/5.
        Assert.Equal("5/5", task.GetTargetText());
    }
}
