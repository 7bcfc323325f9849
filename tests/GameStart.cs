using System.IO;
using UnityEngine;
using Xunit;

// Boots the game as the player does: on a data folder, frames run until the managers are ready and the start scene is active.
public static class GameStart
{
    public static string NewDataFolder()
    {
        return Path.Combine(Path.GetTempPath(), "game-" + Path.GetRandomFileName());
    }

    public static void Boot(string dataFolder)
    {
        EngineLoop.Reset();
        // a new run of the player starts without the last run's handler on this process-wide event
        FluxCore.FluxSessionManager.onMultipleSession -= InitializeManagers.MultipleSessionError;
        Application.SetDataFolder(dataFolder);
        InitializeManagers initializer = Program.Boot();
        Assert.True(EngineLoop.RunUntil(() => Program.IsStarted(initializer), Program.MaxFrames));
    }
}
