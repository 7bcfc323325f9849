using System.IO;
using System.Linq;
using System.Reflection;
using com.calnero.managers.rewardManager;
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

    // The house scene ("3DRoom") as the player enters it (the game's scene change): the camera and its scrolling, the
    // character's spawn point, the wall and the floor with their background generators and the scrolling a finger slid
    // over them makes (a tap on the floor moves the character), the decorations' holder and the line they stand on, the
    // first-time tutorial's slide object with its hint label, and the RoomController, which brings the character in.
    public static RoomController EnterHouse()
    {
        GameManager.Instance.LoadNextScene("3DRoom");
        EngineLoop.RunFrame();
        return HouseScene();
    }

    // The house scene's objects, once it is loaded.
    public static RoomController HouseScene()
    {
        var camera = new GameObject("Main Camera", typeof(Camera), typeof(CameraScrollController));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -10f);
        var roomObject = new GameObject("Room");
        roomObject.SetActive(false);
        NGUITools.AddChild(roomObject).tag = "SpawnPoint";
        NGUITools.AddChild(roomObject).tag = "Decorations";
        NGUITools.AddChild(roomObject).tag = "DecorLine";
        GameObject wall = NGUITools.AddChild(roomObject);
        wall.name = wall.tag = "Background";
        GameObject floor = NGUITools.AddChild(roomObject);
        floor.name = floor.tag = "Floor";
        foreach (GameObject background in new[] { wall, floor })
        {
            background.AddComponent<MeshRenderer>();
            background.AddComponent<BoxCollider>();
            background.AddComponent<BackgroundGenerator>();
            background.AddComponent<ScrollOverBackground>();
        }
        floor.AddComponent<CharacterMoveController>().floor = floor;
        GameObject slide = NGUITools.AddChild(roomObject);
        slide.name = "SlideObject";
        NGUITools.AddChild(slide).AddComponent<UILabel>().gameObject.SetActive(false);
        slide.AddComponent<TutorialObject>().Type = TutorialObjectType.SlideObject;
        RoomController room = roomObject.AddComponent<RoomController>();
        roomObject.SetActive(true);
        Assert.True(EngineLoop.RunUntil(() => CharacterManager.Instance.character.GetComponent<PlayerController>() != null, 60));
        EngineLoop.RunFrames(2);
        return room;
    }

    // The style shop scene, the start scene of a first install, as the player sees it: the camera with its dress-up
    // controller, the turning platform the character stands on, and StyleShop, which brings the character in.
    public static void StyleShopScene()
    {
        new GameObject("Main Camera", typeof(Camera), typeof(DressUpCameraController)).tag = "MainCamera";
        new GameObject("DressUpPlatform", typeof(DressUpPlatform)).tag = "SpawnPoint";
        new GameObject("StyleShop").AddComponent<StyleShop>();
        Assert.True(EngineLoop.RunUntil(() => CharacterManager.Instance.character.activeInHierarchy, 60));
    }

    // A decoration given to the player (it goes to storage), placed in the room from its button of the storage panel
    // in decoration mode, and the room saved.
    public static T PlaceDecoration<T>(int decorationId) where T : ItemController
    {
        Assert.True(EngineLoop.RunUntil(() => HouseManager.Instance.activeRoomController.IsReady, 600));
        Assert.True(RewardManager.Instance.CommitReward(new RewardData((int)RewardType.Decoration, decorationId, 1), 1408000));
        StorageButtonUI button = new GameObject("StorageButton").AddComponent<StorageButtonUI>();
        button.storageElements.Add(StorageManager.Instance.FindInStorageWithId(decorationId));
        string generatedId = button.storageElements[0].GeneratedId;
        GameManager.Instance.ChangeGameState(GameStateKeys.Decoration);
        button.StorageItemClicked();
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<DecorationItemController>().Any(d => d.generatedId == generatedId && d.isReady), 60));
        HouseManager.Instance.SaveRoom();
        GameManager.Instance.ChangeGameState(GameStateKeys.Action);
        EngineLoop.RunFrames(2);
        return Object.FindObjectsOfType<DecorationItemController>().First(d => d.generatedId == generatedId).GetComponent<T>();
    }

    // A pop-up object as its prefab starts it: its panel and opening tween; left inactive until its parts are set.
    public static T PopUp<T>() where T : PopUpBase
    {
        var popUpObject = new GameObject(typeof(T).Name);
        popUpObject.SetActive(false);
        popUpObject.AddComponent<UIPanel>();
        popUpObject.AddComponent<TweenScale>();
        T popUp = popUpObject.AddComponent<T>();
        return popUp;
    }

    // The interface's root and its camera, as every scene holds them.
    public static void UiRoot()
    {
        GameObject uiCamera = new GameObject("Camera");
        uiCamera.transform.parent = new GameObject("UI Root").AddComponent<UIRoot>().transform;
        uiCamera.AddComponent<Camera>();
        uiCamera.AddComponent<UICamera>();
    }
}
