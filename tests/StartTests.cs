using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheGameStartsOnANewDataFolderTheFirstDressUpGoesHomeAndTheNextRunStartsThere()
    {
        // The same folder is booted again at the end, so what the first run saved decides where
        // the second one starts.
        string folder = GameStart.NewDataFolder();
        GameStart.Boot(folder);
        Assert.True(GameManager.Instance.IsFirstInstall());
        Assert.Equal("StyleShop_FirstTime", SceneManager.GetActiveScene().name);
        Assert.True(FluxCore.DataGenerator.DataManager.Instance.GetFluxData<FluxRoomData>("Room1").Width > 0);
        // The first dress-up scene's shop and its UI, as the scene holds them: a new player's name label gets a generated name.
        GameStart.StyleShopScene();
        StyleShopMainUI shopUi = new GameObject("StyleShopMainUI").AddComponent<StyleShopMainUI>();
        shopUi.nameLabel = new GameObject("Name").AddComponent<UILabel>();
        shopUi.MaleToggle = new GameObject("Male").AddComponent<UIToggle>();
        shopUi.FemaleToggle = new GameObject("Female").AddComponent<UIToggle>();
        EngineLoop.RunFrame();
        // A generated name begins with a word from DressUpConstants.nameList.
        Assert.Contains(shopUi.nameLabel.text.Split(' ')[0], DressUpConstants.nameList);
        // a second later the shop starts its tutorial, which passes its tab scroll finger (no object of the scene holds it)
        Assert.True(EngineLoop.RunUntil(() => TutorialManager.Instance.GetTutorial(TutorialType.StyleShopTutorial).tutorialDone && !TutorialManager.Instance.IsTutorialActive(), 120));
        Assert.False(PopUpManager.Instance.BlockPopUpQueues);
        // the first dress-up's menu lists its tabs and their rows, the parts the new player holds among them
        DressUpTabLoader firstDressUp = GameStart.DressUpScreen<DressUpTabLoader>(loader => loader.isFirstTime = loader.showWardrobeItems = true);
        Assert.Contains(GameStart.TabRows<DressUpButtonUI>(firstDressUp, "DressUpTab_Hair"), r => r.itemBase.ItemInfo.Id == 1002 && r.isFirstScene);

        // the first dress-up's Done, on the style shop's UI (not started: the rest of its scene is not built)
        StyleShopMainUI styleShop = new GameObject("StyleShopMainUI").AddComponent<StyleShopMainUI>();
        // Disabled so its Start does not run; only DoneAcceptCallback is used.
        styleShop.enabled = false;
        styleShop.charConfigController = CharacterManager.Instance.charConfigController;
        styleShop.DoneAcceptCallback();
        Assert.True(EngineLoop.RunUntil(() => GameManager.IsActiveScene("3DRoom"), 100));
        // the house as its scene holds it: the first-time tutorial passes its welcome, whose pop-up is not shipped, and
        // waits at its slide object for the camera's slide; a finger slid over the wall slides it and the tutorial ends
        GameStart.HouseScene();
        Tutorial firstTime = TutorialManager.Instance.GetTutorial(TutorialType.FirstTimeTutorial);
        Assert.True(EngineLoop.RunUntil(() => firstTime.currentTutorialStep?.GetType().Name == "SlideCameraStep", 60));
        ScrollOverBackground wall = GameObject.FindWithTag("Background").GetComponent<ScrollOverBackground>();
        // The finger goes from 900 to 100 in steps of 100, one frame each, sliding 800 across the
        // wall.
        wall.TouchDetected(new Touch { phase = TouchPhase.Began, position = new Vector2(900f, 300f) });
        for (float x = 800f; x >= 100f; x -= 100f)
        {
            wall.TouchDetected(new Touch { phase = TouchPhase.Moved, position = new Vector2(x, 300f) });
            EngineLoop.RunFrame();
        }
        wall.TouchDetected(new Touch { phase = TouchPhase.Ended, position = new Vector2(100f, 300f) });
        Assert.True(EngineLoop.RunUntil(() => firstTime.tutorialDone && !TutorialManager.Instance.IsTutorialActive(), 60));
        Assert.False(PopUpManager.Instance.BlockPopUpQueues);
        // the house button in the room shown does nothing; another room of the house is loaded
        Scene house = SceneManager.GetActiveScene();
        // An empty room name does nothing; only the load of Room2 changes the active scene.
        HouseManager.Instance.ChangeRoom(string.Empty, RoomType.Room);
        HouseManager.Instance.ChangeRoom("Room2", RoomType.Room);
        EngineLoop.RunFrames(2);
        Assert.NotEqual(house, SceneManager.GetActiveScene());
        // Two scenes back in the history is the first dress-up scene.
        Assert.Equal("StyleShop_FirstTime", GameManager.Instance.GetPreviousSceneHistory(2).SceneName);
        // Quit ends the run so the next Boot reads what this one saved.
        EngineLoop.Quit();

        GameStart.Boot(folder);
        Assert.False(GameManager.Instance.IsFirstInstall());
        Assert.Equal("3DRoom", SceneManager.GetActiveScene().name);
        Assert.True(TutorialManager.Instance.GetTutorial(TutorialType.FirstTimeTutorial).tutorialDone);
    }
}
