using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using com.calnero.managers.rewardManager;
using UnityEngine;
using Xunit;

// Boots the game as the player does: on a data folder, frames run until the managers are ready and the start scene is active.
public static class GameStart
{
    /// <summary>
    /// Only the path is made. The folder is not created here.
    /// </summary>
    public static string NewDataFolder()
    {
        return Path.Combine(Path.GetTempPath(), "game-" + Path.GetRandomFileName());
    }

    public static void Boot(string dataFolder)
    {
        // Reset first, so no object or manager from an earlier boot remains.
        EngineLoop.Reset();
        // each boot subscribes the start's handler to this static event again, as one process of the game does once
        FluxCore.FluxSessionManager.onMultipleSession -= InitializeManagers.MultipleSessionError;
        Application.SetDataFolder(dataFolder);
        InitializeManagers initializer = Program.Boot();
        // Program.MaxFrames bounds the wait. A boot that never starts fails here.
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
        // Built inactive, so DefaultLoadingUI starts only once its fields are set at the SetActive
        // below.
        screen.SetActive(false);
        DefaultLoadingUI loading = screen.AddComponent<DefaultLoadingUI>();
        Child<Camera>(screen, "Camera");
        loading.BackgroundSprite = Child<UISprite>(screen, "Background");
        loading.BackgroundFx = loading.BackgroundSprite.gameObject.AddComponent<TweenAlpha>();
        loading.ContentFx = Child<TweenAlpha>(screen, "Content");
        loading.LabelEaseCounter = Child<UILabel>(screen, "Progress").gameObject.AddComponent<LabelEaseCounter>();
        loading.SliderEase = Child<UISlider>(screen, "Slider").gameObject.AddComponent<SliderEase>();
        screen.SetActive(true);
        // The private field is set by reflection. If it is renamed, GetField returns null and
        // SetValue throws.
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
        // One frame lets the scene change begin before the house's objects are added.
        EngineLoop.RunFrame();
        return HouseScene();
    }

    // The house scene's objects, once it is loaded.
    public static RoomController HouseScene()
    {
        var camera = new GameObject("Main Camera", typeof(Camera), typeof(CameraScrollController));
        camera.tag = "MainCamera";
        // Ten units back from z = 0, where the room's children stand, looking along +z.
        camera.transform.position = new Vector3(0f, 0f, -10f);
        var roomObject = new GameObject("Room");
        // Inactive while its children are added, so RoomController starts only once the tagged
        // objects exist.
        roomObject.SetActive(false);
        // These children are found by their tags, so the tags must match exactly.
        NGUITools.AddChild(roomObject).tag = "SpawnPoint";
        NGUITools.AddChild(roomObject).tag = "Decorations";
        NGUITools.AddChild(roomObject).tag = "DecorLine";
        GameObject wall = NGUITools.AddChild(roomObject);
        // The chained assignment gives the same string to both name and tag.
        wall.name = wall.tag = "Background";
        GameObject floor = NGUITools.AddChild(roomObject);
        floor.name = floor.tag = "Floor";
        foreach (GameObject background in new[] { wall, floor })
        {
            background.AddComponent<MeshRenderer>();
            // The collider lets touches and slides hit the wall and the floor.
            background.AddComponent<BoxCollider>();
            background.AddComponent<BackgroundGenerator>();
            background.AddComponent<ScrollOverBackground>();
        }
        floor.AddComponent<CharacterMoveController>().floor = floor;
        GameObject slide = NGUITools.AddChild(roomObject);
        slide.name = "SlideObject";
        // The hint label starts hidden.
        NGUITools.AddChild(slide).AddComponent<UILabel>().gameObject.SetActive(false);
        slide.AddComponent<TutorialObject>().Type = TutorialObjectType.SlideObject;
        RoomController room = roomObject.AddComponent<RoomController>();
        roomObject.SetActive(true);
        // The character counts as brought in once it has a PlayerController. The limit is 60
        // frames.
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

    // A decoration given to the player (it goes to storage), placed in the room from its row of the storage panel in
    // decoration mode, and the room saved.
    public static T PlaceDecoration<T>(int decorationId) where T : ItemController
    {
        // The room must be ready before a decoration can be placed in it. Loading it may take up
        // to 600 frames.
        Assert.True(EngineLoop.RunUntil(() => HouseManager.Instance.activeRoomController.IsReady, 600));
        Assert.True(RewardManager.Instance.CommitReward(new RewardData((int)RewardType.Decoration, decorationId, 1), 1408000));
        StorageButtonUI button = StorageRow(decorationId);
        // The generated id marks this stored copy. It later finds the placed controller even when
        // other copies of the same decoration stand in the room.
        string generatedId = button.storageElements[0].GeneratedId;
        // The storage click places the item only in decoration mode.
        GameManager.Instance.ChangeGameState(GameStateKeys.Decoration);
        button.StorageItemClicked();
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<DecorationItemController>().Any(d => d.generatedId == generatedId && d.isReady), 60));
        // Saved while still in decoration mode, then the mode is left.
        HouseManager.Instance.SaveRoom();
        GameManager.Instance.ChangeGameState(GameStateKeys.Action);
        EngineLoop.RunFrames(2);
        // Found again after the frames, by generated id.
        return Object.FindObjectsOfType<DecorationItemController>().First(d => d.generatedId == generatedId).GetComponent<T>();
    }

    // The row of a stored item in the decoration panel's storage tab, as StorageTabLoader and StorageMenuLoader list it.
    public static StorageButtonUI StorageRow(int itemId)
    {
        DecorationPanelController panel = DecorationPanel();
        // The storage tab has to be opened before its loader lists anything. Rows are looked up
        // including inactive ones.
        panel.storageTabButton.GetComponent<TabButton>().ActivateTab();
        Assert.True(EngineLoop.RunUntil(() => panel.GetComponentsInChildren<StorageButtonUI>(true).Any(b => b.storageElements[0].ItemId == itemId), 10));
        return panel.GetComponentsInChildren<StorageButtonUI>(true).First(b => b.storageElements[0].ItemId == itemId);
    }

    // The house's decoration panel as 3DRoom holds it, on the interface's root, with its focus control and the check of
    // the focus asked by the scene's parameters: the room tab (its header's RoomSelectionButtonUI, label and play tween)
    // opening the shop's DecorationTabLoader, the shop tab opening the room list (DecorationRoomMenuLoader, its table and
    // tab background), the storage tab opening the StorageTabLoader; each tab with its Selected and UnSelected buttons,
    // each tab loader with its tab grid in a scroll view and its panel grid.
    public static DecorationPanelController DecorationPanel()
    {
        // Built once and then reused, so StorageRow, ShopRows and PlaceDecoration all share one
        // panel.
        DecorationPanelController controller = Object.FindObjectOfType<DecorationPanelController>();
        if (controller != null)
        {
            return controller;
        }
        UiRoot();
        var panel = new GameObject("DecorationPanel", typeof(TweenPosition), typeof(TabController));
        panel.tag = "DecorationPanel";
        // Built inactive. The controller starts only at the SetActive below, with every tab in
        // place.
        panel.SetActive(false);
        controller = panel.AddComponent<DecorationPanelController>();
        panel.AddComponent<DecorationPanelFocusControl>();
        panel.AddComponent<CheckDecorationPanelFocusSceneParameter>();
        DecorationTabLoader shop = TabLoader<DecorationTabLoader>(panel);
        // "Tabs/Grid" and "Panels" are the paths TabLoader builds.
        shop.tabsGrid = shop.transform.Find("Tabs/Grid").gameObject;
        shop.panelsGrid = shop.transform.Find("Panels").gameObject;
        controller.roomTabButton = Tab(panel, "RoomTab", shop.gameObject);
        controller.roomTabButton.AddComponent<RoomSelectionButtonUI>().roomLabel = Child<LocalizedLabelUI>(controller.roomTabButton, "Label").GetComponent<UILabel>();
        controller.roomTabButton.AddComponent<UIPlayTween>();
        DecorationRoomMenuLoader rooms = Child<DecorationRoomMenuLoader>(panel, "RoomList");
        Child<UITable>(rooms.gameObject, "Table");
        rooms.tabBackground = Child<TweenPosition>(panel, "TabBackground");
        controller.shopTabButton = Tab(panel, "ShopTab", rooms.gameObject);
        StorageTabLoader storage = TabLoader<StorageTabLoader>(panel);
        storage.tabsGrid = storage.transform.Find("Tabs/Grid").gameObject;
        storage.panelsGrid = storage.transform.Find("Panels").gameObject;
        controller.storageTabButton = Tab(panel, "StorageTab", storage.gameObject);
        panel.SetActive(true);
        // Two frames let the panel and its focus check start.
        EngineLoop.RunFrames(2);
        return controller;
    }

    private static T TabLoader<T>(GameObject panel) where T : Component
    {
        T loader = Child<T>(panel, typeof(T).Name);
        // The loader stays inactive until its tab button opens it.
        loader.gameObject.SetActive(false);
        loader.gameObject.AddComponent<TabController>();
        // The Tabs scroll view with its Grid child, and the Panels widget, are what the loader
        // fields point at.
        Child<UIGrid>(Child<UIScrollView>(loader.gameObject, "Tabs").gameObject, "Grid");
        Child<UIWidget>(loader.gameObject, "Panels");
        return loader;
    }

    private static GameObject Tab(GameObject panel, string name, GameObject tabPanel)
    {
        TabButton tab = Child<UIButton>(panel, name).gameObject.AddComponent<TabButton>();
        tab.tabPanel = tabPanel;
        tab.tabController = panel.GetComponent<TabController>();
        tab.selectedButton = Child<UIWidget>(tab.gameObject, "Selected").gameObject;
        tab.unselectedButton = Child<UIButton>(tab.gameObject, "UnSelected").gameObject;
        return tab.gameObject;
    }

    // The rows that choosing a room (its row of the room list) lists in the shop's default tab.
    public static List<DecorationButtonUI> ShopRows(string roomName)
    {
        DecorationPanelController panel = DecorationPanel();
        // First throws if no room row has that name.
        panel.GetComponentsInChildren<RoomSelectionButtonUI>(true).First(r => r.roomName == roomName).RoomSelected();
        DecorationMenuLoader loader = null;
        // The assignment inside the lambda keeps the loader that was found. The wait ends only
        // when the "All" loader exists and has loaded every item, within 10 frames.
        Assert.True(EngineLoop.RunUntil(() => (loader = panel.GetComponentsInChildren<DecorationMenuLoader>().FirstOrDefault(l => l.category == "All")) != null && loader.IsAllItemsLoaded, 10));
        EngineLoop.RunFrames(2);
        return loader.GetComponentsInChildren<DecorationButtonUI>(true).ToList();
    }

    // A tab loader of the style shop (DressUpTabLoader) or the wardrobe (WardrobeTabLoader) as its screen holds it, beside
    // the screen's colour menu (MultiColorMenuLoader, its grid and slide tween): the loader's tab grid in a scroll view and
    // its panel grid; started.
    public static T DressUpScreen<T>(System.Action<T> set = null) where T : Component
    {
        var screen = new GameObject(typeof(T).Name + "Screen");
        // Inactive until the end. The loader turned active at 391 still does not run while its
        // screen is off.
        screen.SetActive(false);
        MultiColorMenuLoader colours = Child<MultiColorMenuLoader>(screen, "MultiColorMenu");
        colours.gameObject.AddComponent<TweenPosition>();
        Child<UIGrid>(colours.gameObject, "Grid");
        T loader = TabLoader<T>(screen);
        loader.gameObject.SetActive(true);
        // T is only known to be a Component, so the public fields tabsGrid and panelsGrid are set
        // by reflection. Both loader types must keep those names.
        typeof(T).GetField("tabsGrid").SetValue(loader, loader.transform.Find("Tabs/Grid").gameObject);
        typeof(T).GetField("panelsGrid").SetValue(loader, loader.transform.Find("Panels").gameObject);
        // The callback runs before the screen starts, so what it changes is already seen at start.
        set?.Invoke(loader);
        screen.SetActive(true);
        EngineLoop.RunFrames(3);
        return loader;
    }

    // The rows that a tab of a style shop or wardrobe screen lists once the player opens it.
    public static List<T> TabRows<T>(Component loader, string tab) where T : Component
    {
        // Tabs are found by object name, including inactive ones.
        TabButton tabButton = loader.GetComponentsInChildren<TabButton>(true).First(t => t.name == tab);
        tabButton.ActivateTab();
        EngineLoop.RunFrames(3);
        return tabButton.tabPanel.GetComponentsInChildren<T>(true).ToList();
    }

    // Runs what shows rows or bubbles and checks that none logs a sprite it lacks (AtlasManager.SetSprite's "Parameter 0 is
    // null"): a blank piece skips its unshipped icons.
    public static void NoMissingSprite(System.Action show)
    {
        // StoreJobTests.Logged returns the lines logged while show ran.
        Assert.DoesNotContain(StoreJobTests.Logged(show), line => line.Contains("Parameter 0 is null"));
    }

    public static T NoMissingSprite<T>(System.Func<T> show)
    {
        T shown = default(T);
        // The closure writes the result out of the logged action.
        NoMissingSprite(() => { shown = show(); });
        return shown;
    }

    // A pop-up object as its prefab starts it: its panel and opening tween; left inactive until its parts are set.
    public static T PopUp<T>() where T : PopUpBase
    {
        var popUpObject = new GameObject(typeof(T).Name);
        // Inactive so the pop-up does not start before the caller has set its fields.
        popUpObject.SetActive(false);
        popUpObject.AddComponent<UIPanel>();
        popUpObject.AddComponent<TweenScale>();
        return popUpObject.AddComponent<T>();
    }

    // The interface's root and its camera, as every scene holds them.
    public static void UiRoot()
    {
        GameObject uiCamera = new GameObject("Camera");
        // The camera is a child of the UI Root.
        uiCamera.transform.parent = new GameObject("UI Root").AddComponent<UIRoot>().transform;
        uiCamera.AddComponent<Camera>();
        uiCamera.AddComponent<UICamera>();
    }
}
