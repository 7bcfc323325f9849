// The start: does the Unity player's part for the game's first scene, and no more. It points the engine's data
// folders at a folder, creates the object the first scene holds (InitializeManagers, with the values the scene
// sets), and runs frames until the managers are ready and the start scene is loaded, printing what the game logs.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public const int MaxFrames = 30 * 120;

    public static int Main(string[] args)
    {
        string dataFolder = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "data");
        Application.SetDataFolder(dataFolder);
        Debug.Log("Data folder: " + Path.GetFullPath(dataFolder));

        InitializeManagers initializer = Boot();
        bool started = EngineLoop.RunUntil(() => IsStarted(initializer), MaxFrames);
        if (!started)
        {
            Debug.LogError("The game did not reach its start scene within " + MaxFrames + " frames.");
            foreach (MonoBehaviour manager in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(m => m is IManager && !((IManager)m).IsReady()))
            {
                Debug.LogError(manager.GetType().Name + " is not ready.");
            }
            return 1;
        }
        Debug.Log("Start scene " + SceneManager.GetActiveScene().name + " is active after " + Time.frameCount + " frames (" + Time.time.ToString("0.0") + " s), "
            + (GameManager.Instance.IsFirstInstall() ? "on a first install: the new player's data was created." : "on the player's saved data."));
        EngineLoop.Quit();
        return 0;
    }

    // The first scene holds one object with InitializeManagers on it.
    public static InitializeManagers Boot()
    {
        var sceneObject = new GameObject("InitializeManagers");
        sceneObject.SetActive(false);
        InitializeManagers initializer = sceneObject.AddComponent<InitializeManagers>();
        initializer.startSceneName = "3DRoom";
        sceneObject.SetActive(true);
        return initializer;
    }

    public static bool IsStarted(InitializeManagers initializer)
    {
        return initializer.IsReady()
            && UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().OfType<IManager>().All(manager => manager.IsReady())
            && GameManager.IsManagerActive()
            && SceneManager.GetActiveScene().name == GameManager.Instance.startSceneName;
    }
}
