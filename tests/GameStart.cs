using System.IO;
using System.Reflection;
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
        // each boot subscribes the start's handler to this static event again, as one process of the game does once
        FluxCore.FluxSessionManager.onMultipleSession -= InitializeManagers.MultipleSessionError;
        Application.SetDataFolder(dataFolder);
        InitializeManagers initializer = Program.Boot();
        Assert.True(EngineLoop.RunUntil(() => Program.IsStarted(initializer), Program.MaxFrames));
    }

    private static T Child<T>(GameObject parent, string name) where T : Component
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child.AddComponent<T>();
    }

    // The loading screen as GameManager.LoadingAppear makes it from its prefab (not shipped): DefaultLoading's camera,
    // background sprite and fades, progress label and slider.
    public static LoadingScreenUI LoadingScreen()
    {
        var screen = new GameObject("DefaultLoading");
        screen.SetActive(false);
        DefaultLoadingUI loading = screen.AddComponent<DefaultLoadingUI>();
        Child<Camera>(screen, "Camera");
        loading.BackgroundSprite = Child<UISprite>(screen, "Background");
        loading.BackgroundFx = loading.BackgroundSprite.gameObject.AddComponent<TweenAlpha>();
        loading.ContentFx = Child<TweenAlpha>(screen, "Content");
        loading.LabelEaseCounter = Child<UILabel>(screen, "Progress").gameObject.AddComponent<LabelEaseCounter>();
        loading.SliderEase = Child<UISlider>(screen, "Slider").gameObject.AddComponent<SliderEase>();
        screen.SetActive(true);
        typeof(GameManager).GetField("loadingScreen", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(GameManager.Instance, screen);
        return loading;
    }
}
