/*
 * Covers player data: an editor compression table saved and read back, idle request types loaded
 * from XML, and the DataManager documents that a new or returning player gets through the
 * connection. Each test has its own temporary data folder, and the server-side tests open a
 * FluxGameServer in its FluxServer subfolder to read the synced documents and sessions.
 * RestartPlayer clears the engine loop but keeps that folder, so a second StartPlayer acts like
 * the app running again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FluxCore;
using FluxCore.DataGenerator;
using FluxServer;
using UnityEngine;
using Xunit;

public class PlayerDataTests
{
    /// <summary>
    /// Kept so that tests can open the server store under the same folder the client uses.
    /// </summary>
    private readonly string dataFolder;

    public PlayerDataTests()
    {
        EngineLoop.Reset();
        // the handler a game booted earlier in this process (GameStart) left on this process-wide event
        FluxSessionManager.onMultipleSession -= InitializeManagers.MultipleSessionError;
        dataFolder = Path.Combine(Path.GetTempPath(), "playerdata-" + Guid.NewGuid().ToString("N"));
        Application.SetDataFolder(dataFolder);
    }

    // What the first scene does: the connection comes up, then the data manager is waited for.
    private static DataManager StartPlayer()
    {
        // Enabling the connection manager starts the connection; WaitForActivation then calls back
        // once DataManager is up, within 50 frames.
        ConnectionManager.Instance.enabled = true;
        bool ready = false;
        ConnectionManager.Instance.StartCoroutine(DataManager.WaitForActivation(() => ready = true));
        Assert.True(EngineLoop.RunUntil(() => ready, 50));
        return DataManager.Instance;
    }

    private static void RestartPlayer()
    {
        // Quits the running loop and then clears it for a fresh start; the data folder set in the
        // constructor stays, so saved data remains for the next StartPlayer.
        EngineLoop.Quit();
        EngineLoop.Reset();
    }

    [Fact]
    public void EditorCompressionTableIsSavedAndReadBack()
    {
        var table = new CustomizableItemCompressionData.Collection();
        table.customizableItemCompressionDataList.Add(new CustomizableItemCompressionData { customizableItemName = "evlevo_dress_shirt_01", vertexAmount = 0.5f });
        // Save and Load use one storage location, so the collection read back holds the entry
        // saved here.
        table.Save();

        var read = CustomizableItemCompressionData.Collection.Load();

        Assert.Equal(0.5f, read.GetVertexCount("evlevo_dress_shirt_01"));
        Assert.Equal(0.5f, read.GetVertexCountOfContainsMatch("shirt"));
        // A name with no entry reads as 1f, while a partial name such as "shirt" matches the saved
        // entry by containment.
        Assert.Equal(1f, read.GetVertexCount("evlevo_dress_hat_01"));
    }

    [Fact]
    public void IdleRequestTypesLoadFromTheShippedXml()
    {
        AssetBundleManager.Instance.SetSourceTypes(ServerSourceAddress.Rel, XmlSourceType.Bundle, "");
        IdleRequestTypeCollection types = null;
        AssetBundleManager.Instance.LoadCollectionAsyncFromXml<IdleRequestTypeCollection>("IdleRequestTypes", loaded => types = loaded);
        // The load is asynchronous, so nothing is set until the loop runs.
        Assert.Null(types);

        EngineLoop.RunUntil(() => types != null, 5);

        Assert.True(types.IdleRequestTypeList.Count > 1);
        Assert.Equal("IdleRequestUseNeedItem", types.GetIdleRequestType(2).Name);
        // Type 2 takes one parameter, NeedName.
        Assert.Equal(new List<string> { "NeedName" }, types.GetIdleRequestType(2).ParameterTypes);
    }

    [Fact]
    public void NewPlayerGetsEachDocumentAtItsStartingValues()
    {
        DataManager dataManager = StartPlayer();

        Assert.False(string.IsNullOrEmpty(FluxManager.Instance.client.GetStringAppUserId()));
        FluxCommonData common = dataManager.GetFluxData<FluxCommonData>("Common");
        // A new player starts at level 1 with 0 experience, no unlocked rooms, hunger -1 and an
        // empty Room1, and AppInfo records the running version as the first one.
        Assert.Equal(1, common.Level);
        Assert.Equal(0, common.Experience);
        Assert.Empty(common.UnlockedRooms);
        Assert.Equal(Application.version, dataManager.GetFluxData<FluxAppInfoData>("AppInfo").FirstVersion);
        Assert.Equal(-1, dataManager.GetFluxData<FluxNeedsData>("Needs").Hunger);
        Assert.Empty(dataManager.GetFluxData<FluxRoomData>("Room1").Decors);
    }

    [Fact]
    public void SyncedDocumentIsReadBackWhenThePlayerRunsAgain()
    {
        DataManager dataManager = StartPlayer();
        string playerId = FluxManager.Instance.client.appuid;
        FluxCommonData common = dataManager.GetFluxData<FluxCommonData>("Common");
        common.EvlevoName = "Mia";
        common.Level = 3;
        common.UnlockedRooms.Add("Room10", new FluxUnlockedRoomInfoData { RoomName = "Room10", RoomType = "Room" });
        // Syncing writes the changed document, so the restarted player reads it back.
        dataManager.SyncFluxData("Common", common);
        RestartPlayer();

        dataManager = StartPlayer();

        // The same app user id after the restart shows that the player's identity was kept in the
        // data folder.
        Assert.Equal(playerId, FluxManager.Instance.client.appuid);
        common = dataManager.GetFluxData<FluxCommonData>("Common");
        Assert.Equal("Mia", common.EvlevoName);
        Assert.Equal(3, common.Level);
        Assert.Equal("Room", common.UnlockedRooms["Room10"].RoomType);
        // A synced document carries a positive LastUpdateTime.
        Assert.True(common.LastUpdateTime > 0);
    }

    [Fact]
    public void DocumentsSyncedWhileSendingIsOffAreSentOnceItIsOnAgain()
    {
        DataManager dataManager = StartPlayer();
        var server = new FluxGameServer(Path.Combine(dataFolder, "FluxServer"));
        string playerId = FluxManager.Instance.client.appuid;
        string json;

        dataManager.enableSendData = false;
        var appInfo = dataManager.GetFluxData<FluxAppInfoData>("AppInfo");
        appInfo.CompletedTutorials.Add(2);
        dataManager.SyncFluxData("AppInfo", appInfo, true);
        EngineLoop.RunFrames(3);
        // With sending off, three frames pass and the server still has no AppInfo document.
        Assert.Equal(FluxServerResult.NotFound, server.ReadDocument(playerId, "AppInfo", out json));

        dataManager.enableSendData = true;
        // Turning sending back on sends the held document within three frames, including the added
        // tutorial 2.
        EngineLoop.RunFrames(3);
        Assert.Equal(FluxServerResult.Ok, server.ReadDocument(playerId, "AppInfo", out json));
        Assert.Contains("\"CompletedTutorials\":[2]", json);
    }

    [Fact]
    public void SigningInOnAnotherDeviceEndsThisSession()
    {
        DataManager dataManager = StartPlayer();
        // the start's handler: before the pop-up manager is up, the warning whose prefab is not shipped is skipped
        FluxSessionManager.onMultipleSession += InitializeManagers.MultipleSessionError;
        var log = new List<string>();
        // Log lines are collected so the test can count the error message.
        Application.LogCallback keep = (condition, stack, type) => log.Add(condition);
        Application.logMessageReceived += keep;
        try
        {
            string otherSession;
            // Opening a second session for the same user on the server makes the next sync run
            // into a multiple session.
            new FluxGameServer(Path.Combine(dataFolder, "FluxServer")).OpenSession(FluxManager.Instance.client.appuid, out otherSession);

            dataManager.SyncFluxData("Common", dataManager.GetFluxData<FluxCommonData>("Common"), true);
            EngineLoop.RunFrames(2);

            // The error is logged exactly once, sending is switched off, and the Flux manager is
            // no longer ready.
            Assert.Single(log, line => line.Contains("Multiple Session Error"));
            Assert.False(dataManager.enableSendData);
            Assert.False(FluxManager.Instance.IsReady());
        }
        finally
        {
            // Both handlers come off in finally, even if an assertion fails, so later tests in the
            // process do not inherit them.
            Application.logMessageReceived -= keep;
            FluxSessionManager.onMultipleSession -= InitializeManagers.MultipleSessionError;
        }
    }

    [Fact]
    public void ShortLivedDataReadsAsNewOnceItsTimeIsOver()
    {
        StartPlayer();
        var kept = new TmpDataSyncer("VisitRewards", FluxManager.Instance.client);
        var expired = new TmpDataSyncer("Expired", FluxManager.Instance.client);
        // A lifetime of 3600 seconds keeps the data, while 0 seconds makes it expire at once.
        kept.SetAsync(new List<int> { 7 }, 3600, null);
        expired.SetAsync(new List<int> { 7 }, 0, null);
        List<int> keptRead = null;
        List<int> expiredRead = null;

        kept.loadAsync<List<int>>(read => keptRead = read, null);
        expired.loadAsync<List<int>>(read => expiredRead = read, null);
        EngineLoop.RunFrames(2);

        Assert.Equal(new List<int> { 7 }, keptRead);
        // Expired data reads back as an empty list, not as null.
        Assert.Empty(expiredRead);
    }
}
