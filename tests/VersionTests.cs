/*
 * Checks that player data saved by a newer app version makes an older build ask for an update and
 * halt its version check. Each test gets a fresh engine loop and its own temporary data folder.
 * StartPlayer, CheckVersion and RestartPlayer form one simulated launch, and the folder is kept
 * across restarts so the second launch reads what the first saved.
 */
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
    /// <summary>
    /// Captured at construction so Dispose can restore it after a test assigns other versions.
    /// </summary>
    private readonly string shippedVersion = Application.version;

    public VersionTests()
    {
        EngineLoop.Reset();
        // The GUID suffix keeps each test's saved data apart from every other run.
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
        // Fails the test if activation isn't signalled within 50 loop steps.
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
        // The result is not asserted, because a halted check never completes.
        EngineLoop.RunUntil(() => updater.IsVersionCheckComplete, 50);
        return updater;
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
