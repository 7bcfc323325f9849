/*
 * Tests the TimeManager's time entries: counting down, staying saved across a restart, binding
 * again to an owner, deletion and the time scale cheat. TimeEntryOwner records each finish
 * callback as key, "x" and call count, so the tests can compare exact lists. Each test gets its
 * own temporary data folder, and a restart is Quit, Reset and the same folder set again.
 * RunSeconds runs frames until real time has passed, so the durations checked are in seconds, not
 * frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FluxCore;
using UnityEngine;
using Xunit;

public class TimeEntryOwner : MonoBehaviour, ITimeRegister
{
    public readonly List<string> finished = new List<string>();

    /// <summary>
    /// For example, the key "Hunger" called for three periods is recorded as "Hungerx3".
    /// </summary>
    public void onTimeFinish(string clientObjectKey, int callTimes = 1)
    {
        finished.Add(clientObjectKey + "x" + callTimes);
    }
}

public class TimeTests
{
    private readonly string dataFolder;

    public TimeTests()
    {
        EngineLoop.Reset();
        // A GUID in "N" format (32 hex digits, no hyphens) gives each test instance a data folder
        // of its own.
        dataFolder = Path.Combine(Path.GetTempPath(), "timetests-" + Guid.NewGuid().ToString("N"));
        Application.SetDataFolder(dataFolder);
    }

    private static TimeEntryOwner CreateOwner(string name)
    {
        return new GameObject(name).AddComponent<TimeEntryOwner>();
    }

    private static TimeManager ReadyTimeManager()
    {
        TimeManager timeManager = TimeManager.Instance;
        // Up to 100 frames for the manager to become ready. Entries are only started after that.
        Assert.True(EngineLoop.RunUntil(() => timeManager.IsReady(), 100));
        return timeManager;
    }

    private static void RunSeconds(float seconds)
    {
        float end = Time.realtimeSinceStartup + seconds;
        // The frame cap of 100000 only bounds the loop. The real time passed is what ends it.
        EngineLoop.RunUntil(() => Time.realtimeSinceStartup >= end, 100000);
    }

    [Fact]
    public void EntryCountsDownOnGameTimeAcrossARestartAndTellsItsOwnerWhenItEnds()
    {
        TimeManager timeManager = ReadyTimeManager();
        TimeEntryOwner owner = CreateOwner("_FarmManager");
        timeManager.startTimeEntry(owner.gameObject, "plot1", 60);

        RunSeconds(30f);
        // After 30 of 60 seconds, about 30 remain, within half a second either way.
        Assert.InRange(timeManager.getActiveEntry(owner.gameObject, "plot1").GetSecondsToFinish(), 29.5, 30.5);
        Assert.Empty(owner.finished);

        EngineLoop.Quit();
        EngineLoop.Reset();
        Application.SetDataFolder(dataFolder);

        timeManager = ReadyTimeManager();
        owner = CreateOwner("_FarmManager");
        // After the restart, the entry stays saved but inactive until its owner binds it again.
        Assert.Null(timeManager.getActiveEntry(owner.gameObject, "plot1"));
        Assert.True(timeManager.activeEntryLogExists(owner.gameObject, "plot1"));
        timeManager.reboundAllTimeEntries(owner.gameObject);
        // The lower bound of 29.0 allows for the time the restart itself took, which also counts
        // down.
        Assert.InRange(timeManager.getActiveEntry(owner.gameObject, "plot1").GetSecondsToFinish(), 29.0, 30.5);

        // The 31 seconds cover the roughly 30 that remained, so the entry ends once and its saved
        // record goes away.
        RunSeconds(31f);
        Assert.Equal(new[] { "plot1x1" }, owner.finished);
        Assert.False(timeManager.activeEntryLogExists(owner.gameObject, "plot1"));
    }

    [Fact]
    public void RepeatingEntryBoundAgainIsToldHowManyPeriodsWentByAndGoesOn()
    {
        TimeManager timeManager = ReadyTimeManager();
        TimeEntryOwner owner = CreateOwner("_NeedManager");
        ActiveTimeEntry entry = timeManager.updateAndReboundTimeEntry(owner.gameObject, "Hunger", 10);
        timeManager.unboundAndFreezeTimeEntry(entry);

        // Frozen and unbound, the entry calls nobody while 35 seconds pass.
        RunSeconds(35f);
        Assert.Empty(owner.finished);

        timeManager.updateAndReboundTimeEntry(owner.gameObject, "Hunger", 10);
        EngineLoop.RunFrame();
        // Binding again counts the periods that went by: 35 seconds over 10-second periods gives 3
        // calls, with 5 seconds left over.
        Assert.Equal(new[] { "Hungerx3" }, owner.finished);
        // The 5 seconds left over carry into the current period.
        Assert.InRange(timeManager.getActiveEntry(owner.gameObject, "Hunger").GetSecondsToFinish(), 4.5, 5.5);

        RunSeconds(5.5f);
        Assert.Equal(new[] { "Hungerx3", "Hungerx1" }, owner.finished);
    }

    [Fact]
    public void EntryOfADestroyedOwnerIsKeptFrozenForTheNextOwnerOfItsName()
    {
        TimeManager timeManager = ReadyTimeManager();
        TimeEntryOwner first = CreateOwner("SpinPopUp");
        timeManager.startTimeEntry(first.gameObject, "FreeSpinPeriod", 5);
        // Destroy takes effect at the end of the frame, so the entry loses its owner before the 5
        // seconds run out.
        UnityEngine.Object.Destroy(first.gameObject);

        RunSeconds(8f);
        Assert.Empty(first.finished);

        TimeEntryOwner second = CreateOwner("SpinPopUp");
        // The new owner finds the entry by its object's name: only the saved record exists, not an
        // active entry.
        Assert.False(timeManager.activeEntryExists(second.gameObject, "FreeSpinPeriod"));
        Assert.True(timeManager.activeEntryLogExists(second.gameObject, "FreeSpinPeriod"));
        timeManager.reboundAllTimeEntries(second.gameObject);
        EngineLoop.RunFrame();
        // Binding again runs the long-ended entry's callback within one frame, on the new owner.
        Assert.Equal(new[] { "FreeSpinPeriodx1" }, second.finished);
    }

    [Fact]
    public void DeletedEntryEndsWithoutTellingItsOwner()
    {
        TimeManager timeManager = ReadyTimeManager();
        TimeEntryOwner owner = CreateOwner("_SkillManager");
        ActiveTimeEntry entry = timeManager.startTimeEntry(owner.gameObject, "cooldown", 2);
        Assert.True(timeManager.activeEntryExists(entry.subscribeKey));

        timeManager.deleteTimeEntry(entry.subscribeKey);
        RunSeconds(3f);

        Assert.False(timeManager.activeEntryExists(entry.subscribeKey));
        Assert.Empty(owner.finished);
    }

    [Fact]
    public void TimerCheatRestartsEveryEntryWithItsTimeScale()
    {
        TimeManager timeManager = ReadyTimeManager();
        TimeEntryOwner owner = CreateOwner("_FarmManager");
        timeManager.startTimeEntry(owner.gameObject, "tree", 100);
        RunSeconds(10f);

        new TimerCheat().DoAction("TimeScale", "4");

        ActiveTimeEntry entry = timeManager.getActiveEntry(owner.gameObject, "tree");
        // A scale of 4 sets the 100-second duration to 100 / 4 = 25. Had the 10 seconds already
        // spent been kept, about 22.5 would remain, but the check expects close to 25, so the
        // entry starts over.
        Assert.Equal(25.0, entry.durationSeconds, 3);
        Assert.InRange(entry.GetSecondsToFinish(), 24.5, 25.0);
    }
}
