using System;
using System.Collections.Generic;
using System.IO;
using com.calnero.utils;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using Xunit;

public class VersionTests : IDisposable
{
    private readonly string dataFolder;
    private readonly string shippedVersion = Application.version;

    public VersionTests()
    {
        EngineLoop.Reset();
        dataFolder = Path.Combine(Path.GetTempPath(), "version-" + Guid.NewGuid().ToString("N"));
        Application.SetDataFolder(dataFolder);
    }

    public void Dispose()
    {
        Application.version = shippedVersion;
    }

    private static DataManager StartPlayer()
    {
        ConnectionManager.Instance.enabled = true;
        bool ready = false;
        ConnectionManager.Instance.StartCoroutine(DataManager.WaitForActivation(() => ready = true));
        Assert.True(EngineLoop.RunUntil(() => ready, 50));
        return DataManager.Instance;
    }

    private static void RestartPlayer()
    {
        EngineLoop.Quit();
        EngineLoop.Reset();
    }

    // What InitializeManagers does once the player data is ready.
    private static VersionUpdater CheckVersion(Action forceUpdate = null)
    {
        GameObject managers = new GameObject("InitializeManagers");
        VersionUpdater updater = managers.AddComponent<VersionUpdater>();
        updater.ForceUpdateCallback = forceUpdate;
        updater.StartVersionControl(Util.GetApplicationVersion(), new List<VersionPatchBase>
        {
            new VersionPatch_0_12_0(),
            new VersionPatch_0_9_0()
        });
        EngineLoop.RunUntil(() => updater.IsVersionCheckComplete, 50);
        return updater;
    }

    private static List<string> Logged(Action run)
    {
        List<string> lines = new List<string>();
        Application.LogCallback keep = (condition, stack, type) => lines.Add(condition);
        Application.logMessageReceived += keep;
        try
        {
            run();
        }
        finally
        {
            Application.logMessageReceived -= keep;
        }
        return lines;
    }

    [Fact]
    public void DataSavedByVersion080IsPatchedOnceInOrder()
    {
        // A data folder as version 0.8.0 left it: a named garden, not yet listed among the unlocked rooms.
        Application.version = "0.8.0";
        DataManager dataManager = StartPlayer();
        Assert.True(CheckVersion().IsVersionCheckComplete);
        FluxRoomData garden = dataManager.GetFluxData<FluxRoomData>("Room2");
        garden.DisplayName = "Garden";
        dataManager.SyncFluxData("Room2", garden, true);
        PlayerPrefs.SetString("LastUnlockedRoom", "Room2");
        PlayerPrefs.Save();
        RestartPlayer();

        Application.version = "0.12.0";
        dataManager = StartPlayer();
        List<string> firstRun = Logged(() => Assert.True(CheckVersion().IsVersionCheckComplete));

        Assert.Equal(new List<string> { "Version patch 0.9.0 done", "Version patch 0.12.0 done" }, firstRun.FindAll(l => l.Contains("Version patch") && l.Contains(" done")).ConvertAll(l => l.Substring(l.IndexOf("Version patch"), l.IndexOf(" done") - l.IndexOf("Version patch") + 5)));
        Assert.Equal("Garden", dataManager.GetFluxData<FluxRoomData>("Room2").DisplayName);
        Assert.Equal("Garden", dataManager.GetFluxData<FluxCommonData>("Common").UnlockedRooms["Room2"].RoomType);
        Assert.False(PlayerPrefs.HasKey("LastUnlockedRoom"));

        PlayerPrefs.SetString("LastUnlockedRoom", "Room3");
        PlayerPrefs.Save();
        RestartPlayer();
        StartPlayer();
        List<string> secondRun = Logged(() => Assert.True(CheckVersion().IsVersionCheckComplete));

        Assert.DoesNotContain(secondRun, l => l.Contains("Version patch"));
        Assert.Equal("Room3", PlayerPrefs.GetString("LastUnlockedRoom"));
    }

    [Fact]
    public void FirstInstallRunsNoPatch()
    {
        Application.version = "0.12.0";
        StartPlayer();
        PlayerPrefs.SetString("LastUnlockedRoom", "Room2");

        List<string> run = Logged(() => Assert.True(CheckVersion().IsVersionCheckComplete));

        Assert.DoesNotContain(run, l => l.Contains("Version patch"));
        Assert.True(PlayerPrefs.HasKey("LastUnlockedRoom"));
    }

    [Fact]
    public void DataSavedByANewerVersionAsksForAnUpdateAndStops()
    {
        Application.version = "0.12.0";
        StartPlayer();
        CheckVersion();
        RestartPlayer();

        Application.version = "0.9.0";
        StartPlayer();
        bool updateAsked = false;
        VersionUpdater updater = CheckVersion(() => updateAsked = true);

        Assert.True(updateAsked);
        Assert.False(updater.IsVersionCheckComplete);
        VersionUpdater.RedirectToStore();
        Assert.StartsWith("market://details?id=", Application.LastOpenedUrl);
    }
}
