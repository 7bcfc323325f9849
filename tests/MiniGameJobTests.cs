/*
 * Exercises the mini-game flows on a freshly booted game. Each wheel test builds the spin popup by
 * hand from the components its prefab holds, then spins it, waits out its free-spin timer, buys a
 * spin or reopens it. The fruit-cutter test loads its scene behind the loading screen, starts a
 * round from the landing menu and tutorial, lets the clock run out and returns home. Time passes
 * only through EngineLoop frames; RunGameSeconds stretches each frame to sixty seconds so long
 * timers end in a few frames.
 */
using System.Collections.Generic;
using Evlevo.MiniGames;
using MiniGames;
using MiniGames.WheelOfFortune;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;
using Xunit;
using CutterGameManager = MiniGames.FruitCutter.GameManager;
using WheelConstants = MiniGames.WheelOfFortune.Constants;

// The mini-games as the player reaches them after the start: the wheel of fortune's popup, and a timed round.
public class MiniGameJobTests
{
    public MiniGameJobTests()
    {
        // xUnit makes a new instance for each test, so this reset runs before every test; each
        // test then boots its own new data folder.
        EngineLoop.Reset();
    }

    /// <summary>
    /// Builds a named child under the parent and, unless sprite is false (as for "Wheel" and
    /// "Pieces"), gives it a UISprite.
    /// </summary>
    private static GameObject Child(GameObject parent, string name, bool sprite = true)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        if (sprite)
        {
            child.AddComponent<UISprite>();
        }
        return child;
    }

    // What the SpinPopUp prefab holds: the gateway, the constants, the controller and the wheel with its pieces.
    private static WheelOfFortuneController OpenWheel()
    {
        var popUp = new GameObject("SpinPopUp");
        // The popup stays inactive while components are added and fields wired, so Unity defers
        // their Awake and OnEnable until it is activated with the constants already set.
        popUp.SetActive(false);
        popUp.AddComponent<WheelOfFortuneGateway>();
        var constants = popUp.AddComponent<WheelConstants>();
        WheelOfFortuneController controller = popUp.AddComponent<WheelOfFortuneController>();
        GameObject wheel = Child(popUp, "Wheel", false);
        wheel.AddComponent<TweenRotation>();
        Child(wheel, "Center");
        constants.wheel = wheel.AddComponent<WheelOfFortune>();
        constants.wheel.selectedReward = Child(popUp, "SelectedReward");
        constants.pieceContainer = Child(wheel, "Pieces", false);
        constants.pinLight = Child(popUp, "PinLight");
        constants.wheelPiece = Child(popUp, "WheelPiece");
        Child(constants.wheelPiece, "Effect");
        Child(constants.wheelPiece, "Outer");
        Child(constants.wheelPiece, "Reward");
        constants.wheelPiece.SetActive(false);
        popUp.SetActive(true);
        // Two frames let Start run on the newly activated components before the controller is
        // returned.
        EngineLoop.RunFrames(2);
        return controller;
    }

    /// <summary>
    /// Sets the frame step to 60 s and allows (int)(seconds / 60) + 2 frames: for 3600 s that is
    /// 62, for 90 s it is 3; the extra two cover truncation and the frame in which the condition is
    /// read. The result of RunUntil is not asserted here, so callers check the state afterwards.
    /// </summary>
    private static void RunGameSeconds(float seconds, System.Func<bool> until)
    {
        float step = EngineLoop.FrameStep;
        try
        {
            EngineLoop.FrameStep = 60f;
            EngineLoop.RunUntil(until, (int)(seconds / 60f) + 2);
        }
        finally
        {
            // Restored in finally so a throwing condition cannot leave later steps running at
            // sixty seconds a frame.
            EngineLoop.FrameStep = step;
        }
    }

    private static int Energy()
    {
        return ScoreManager.Instance.GetScoreDetails(ScoreType.Energy).CurrentValue;
    }

    [Fact]
    public void TheWheelGivesOneFreeSpinThenRefusesUntilItsTimerEndsAndItsRewardReachesTheInventory()
    {
        GameStart.Boot(GameStart.NewDataFolder());
        WheelOfFortuneController wheel = OpenWheel();
        Assert.True(wheel.isReady);
        Assert.Equal(SpinType.Free, wheel.GetSpinType());
        int coins = InventoryManager.Instance.Coin;

        // Seeding Unity's random makes the spin repeatable; the assertion still accepts either 50
        // or 100 coins.
        Random.InitState(1);
        Assert.True(wheel.UseSpin());
        wheel.StartFreeTimer();
        wheel.GiveReward();
        Assert.Contains(InventoryManager.Instance.Coin - coins, new[] { 50, 100 });

        // A second spin right after the free one is refused, and 30 * 60 frames at the normal step
        // leave no spin available.
        Assert.False(wheel.UseSpin());
        EngineLoop.RunFrames(30 * 60);
        Assert.Equal(SpinType.None, wheel.GetSpinType());

        RunGameSeconds(WheelOfFortuneController.settings.active.freeSpinPeriod, () => wheel.canSpin);
        Assert.Equal(SpinType.Free, wheel.GetSpinType());
        Assert.True(wheel.UseSpin());

        // a level-up while it is open moves the wheel to the settings group of the new level
        ISetting firstGroup = WheelOfFortuneController.settings.active;
        LevelManager.Instance.GoToLevel(5, 0);
        Assert.NotSame(firstGroup, WheelOfFortuneController.settings.active);
    }

    [Fact]
    public void AWheelClosedWhileItsFreeSpinTimerRunsGivesTheSpinBackWhenOpenedAgain()
    {
        GameStart.Boot(GameStart.NewDataFolder());
        WheelOfFortuneController wheel = OpenWheel();
        Assert.True(wheel.UseSpin());
        wheel.StartFreeTimer();
        // Destroy takes effect at the end of the frame, so one frame is run before reopening.
        Object.Destroy(wheel.gameObject);
        EngineLoop.RunFrames(1);

        wheel = OpenWheel();
        // The new popup still reads None: the running timer outlives the closed popup and gives
        // the spin back when it ends.
        Assert.Equal(SpinType.None, wheel.GetSpinType());
        RunGameSeconds(WheelOfFortuneController.settings.active.freeSpinPeriod, () => wheel.canSpin);
        Assert.Equal(SpinType.Free, wheel.GetSpinType());
    }

    [Fact]
    public void AFruitCutterRoundTakesItsEnergyRunsOutItsClockAndPaysItsReward()
    {
        GameStart.Boot(GameStart.NewDataFolder());
        int energy = Energy();
        int coins = InventoryManager.Instance.Coin;
        int cost = MiniGameManager.Instance.Metas[Minigame.FruitCutter].energyCost;
        // A positive cost makes the later drop of exactly cost a real charge.
        Assert.True(cost > 0);

        // the fun center's button, behind the loading screen, which stays up past its wait after the load
        LoadingScreenUI loading = GameStart.LoadingScreen();
        MiniGameManager.Instance.LoadMiniGame(Minigame.FruitCutter);
        Assert.True(EngineLoop.RunUntil(() => GameManager.IsActiveScene("FruitCutter"), 100));
        // Ninety frames after the scene is active the loading screen must still exist; it goes
        // only after the camera and game manager below are added, within 300 frames.
        EngineLoop.RunFrames(90);
        Assert.True(loading != null);
        // then the scene's camera and game object; with no observer in the scene, the loading screen ends on its timeout
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<BlurOptimized>();
        var scene = new GameObject("FruitCutter");
        scene.SetActive(false);
        CutterGameManager game = scene.AddComponent<CutterGameManager>();
        scene.AddComponent<CutterGateway>();
        scene.SetActive(true);
        Assert.True(EngineLoop.RunUntil(() => loading == null, 300));

        // Starting at -1 shows the later 0 came from a raised GameResult rather than the initial
        // value.
        int score = -1;
        game.GameResult += result => score = result.score;
        // the landing menu's Play (MgMenuPopUp, as its prefab holds it: its table of buttons), then a tap on the tutorial
        MiniGameMenuPopUp menu = GameStart.PopUp<MiniGameMenuPopUp>();
        menu.gameObject.AddComponent<UITable>();
        menu.popUpData = new MiniGameMenuPopUp.PopUpData { ButtonList = new List<string> { "Play", "Quit" } };
        menu.gameObject.SetActive(true);
        EngineLoop.RunFrames(2);
        // The Play button is found by the child name taken from ButtonList.
        EventDelegate.Execute(menu.transform.Find("Play").GetComponentInChildren<UIButton>().onClick);
        MiniGameTutorialPopUp tutorial = GameStart.PopUp<MiniGameTutorialPopUp>();
        tutorial.popUpData = new MiniGameTutorialPopUp.PopUpData { PlayAfterTutorial = true };
        tutorial.gameObject.SetActive(true);
        EngineLoop.RunFrames(70);
        // Energy is untouched until the tutorial is tapped; the mouse is held down for one frame
        // and released, and only then is the cost taken.
        Assert.Equal(energy, Energy());
        Input.SetMouseButton(0, true);
        EngineLoop.RunFrame();
        Input.SetMouseButton(0, false);
        Assert.Equal(energy - cost, Energy());
        Assert.Equal(MiniGameState.Ready, game.gameState);
        // the scene's high score panel, starting while the round is on, starts hidden
        var highscorePanel = new GameObject("HighscorePanel");
        UIManager.Instance.RegisterClient(UITypes.MinigameHighScore, highscorePanel);
        new GameObject("Highscore").AddComponent<Evlevo.MiniGames.MiniGameHighscore>();
        EngineLoop.RunFrame();
        Assert.False(highscorePanel.activeSelf);

        // No fruit is cut, so the round ends on its clock with score 0 yet still pays one coin,
        // and energy ends above its post-charge value.
        Assert.True(EngineLoop.RunUntil(() => game.gameState == MiniGameState.Ended, 30 * 70));
        Assert.Equal(0, score);
        Assert.Equal(coins + 1, InventoryManager.Instance.Coin);
        Assert.True(Energy() > energy - cost);

        MiniGameManager.Instance.ReturnToHouse();
        Assert.True(EngineLoop.RunUntil(() => GameManager.IsActiveScene("3DRoom"), 5));

        // back home, the game's button loads the game again (not the landing menu of the game left)
        MiniGameButton button = new GameObject("FruitCutterButton", typeof(UIButton)).AddComponent<MiniGameButton>();
        button.game = Minigame.FruitCutter;
        EngineLoop.RunFrame();
        EventDelegate.Execute(button.GetComponent<UIButton>().onClick);
        Assert.True(EngineLoop.RunUntil(() => GameManager.IsActiveScene("FruitCutter"), 100));
    }

    [Fact]
    public void APaidSpinNeedsItsPriceAndTakesIt()
    {
        GameStart.Boot(GameStart.NewDataFolder());
        WheelOfFortuneController wheel = OpenWheel();
        wheel.UseSpin();
        // The price is asserted to exceed what is held, so the first purchase is refused and the
        // spin type stays None.
        var price = (com.calnero.xml.Currency)WheelOfFortuneController.settings.active.spinPrice;
        int held = InventoryManager.Instance.GetCurrentCurrency(price.CurrencyType);
        Assert.True(held < price.Amount);

        wheel.BuySpin();
        Assert.Equal(SpinType.None, wheel.GetSpinType());

        // Tops up by exactly the shortfall: with a price of 10 and 3 held, 7 are added, and after
        // the purchase the balance is 0.
        InventoryManager.Instance.IncreaseInventoryItem(price.CurrencyType, price.Amount - held, 1);
        wheel.BuySpin();
        Assert.Equal(SpinType.Hard, wheel.GetSpinType());
        Assert.Equal(0, InventoryManager.Instance.GetCurrentCurrency(price.CurrencyType));
    }

    [Fact]
    public void AMiniGameIsNotOpenedWithoutTheEnergyItCosts()
    {
        GameStart.Boot(GameStart.NewDataFolder());
        string scene = SceneManager.GetActiveScene().name;
        // Removes the whole current energy so PianoTile cannot be afforded.
        Assert.True(ScoreManager.Instance.DecreaseScore(ScoreType.Energy, Energy(), 1));

        Assert.False(MiniGameManager.Instance.IsPlayable(Minigame.PianoTile, false));
        MiniGameManager.Instance.LoadMiniGame(Minigame.PianoTile);
        EngineLoop.RunFrames(5);
        // After five frames the active scene is unchanged, showing the load was refused rather
        // than delayed.
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        Assert.False(MiniGameManager.Instance.UseEnergyCost(Minigame.PianoTile, 1));
    }
}
