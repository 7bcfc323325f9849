/*
 * Tests GameManager's scene changes, scene history and parameters, settings lookups, first-install
 * and cheat state, state-change events and cooldown cost. It also checks that the start scene
 * waits for every manager, and drives a cheat pop-up assembled by hand. Each test instance resets
 * EngineLoop, uses a new temporary data folder and sets local asset sources. StartGame then steps
 * frames until the manager is ready, the start scene is active and no scene change is running. A
 * second start inside one test keeps the same folder, which is how the state that survives a run
 * is checked.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using FluxCore;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameManagerTests
{
    public GameManagerTests()
    {
        EngineLoop.Reset();
        Application.SetDataFolder(Path.Combine(Path.GetTempPath(), "game-" + Path.GetRandomFileName()));
        // Local sources are chosen before any manager is started, so StartGame loads from them.
        SingletonComponent<AssetBundleManager>.Instance.SetSourceTypes(ServerSourceAddress.Local, XmlSourceType.Local, string.Empty);
    }

    private static GameManager StartGame()
    {
        GameManager manager = ManagerBase<GameManager>.Instance;
        // All three conditions are needed: a ready manager can still be changing to the start
        // scene, and a test that changes scene would then begin mid-change.
        Assert.True(EngineLoop.RunUntil(() => manager.IsReady() && SceneManager.GetActiveScene().name == manager.startSceneName && !manager.IsSceneChanging, 200));
        return manager;
    }

    [Fact]
    public void LoadNextSceneDestroysTheSceneKeepsTheManagersAndRecordsTheHistory()
    {
        GameManager manager = StartGame();
        var sceneObject = new GameObject("sceneObject");
        // Set before the change; expected in the new scene's history, and gone after the following
        // change.
        manager.AddSceneParameter("StyleShopFocusInput", "hat");

        // the first commit's scene history printer reads the history through the GameManager
        ManagerBase<GameManager>.Instance.LoadNextScene("StyleShop", false, "DefaultLoading");
        Assert.True(manager.IsSceneChanging);
        // After two frames the plain object is destroyed, which Unity's == null reports, while the
        // manager survives.
        EngineLoop.RunFrames(2);

        Assert.True(sceneObject == null);
        Assert.True(manager != null);
        Assert.True(GameManager.IsActiveScene("StyleShop"));
        Assert.False(manager.IsSceneChanging);
        Assert.Equal("StyleShop", manager.GetCurrentSceneHistory().SceneName);
        Assert.Equal("hat", manager.GetCurrentSceneHistory().SceneParameters["StyleShopFocusInput"]);
        // The start scene, 3DRoom here, is recorded one step back.
        Assert.Equal("3DRoom", manager.GetPreviousSceneHistory(1).SceneName);

        manager.LoadNextScene("3DRoom", true);
        EngineLoop.RunFrames(2);
        Assert.False(manager.DoesSceneParameterExists("StyleShopFocusInput"));
        Assert.Equal("StyleShop", manager.GetPreviousSceneHistory(1).SceneName);
        // The printer only has to get through a frame; nothing is asserted on what it prints.
        new GameObject("printer").AddComponent<SceneHistoryPrinter>();
        EngineLoop.RunFrame();
    }

    [Fact]
    public void SettingsReadByNameReturnTheShippedValues()
    {
        GameManager manager = StartGame();
        Assert.Equal(5, manager.GetGameSettingInt("DecorationNeedLevel1"));
        Assert.True(manager.GetGameSettingBool("EnableMysteryChest", false));
        Assert.Equal(0.1f, manager.GetGameSettingFloat("DecorationExperienceRewardCoefficient"));
        Assert.Equal("https://help.example/pockieland", manager.GetGameSettingString("HelpLink"));
        // An unknown name returns the default that was passed in.
        Assert.False(manager.GetGameSettingBool("NoSuchSetting", false));
        Assert.NotNull(manager.materialInfoCollection.GetMaterialInfo("mat_evlevo_bodypart_skin"));
    }

    [Fact]
    public void FirstInstallLastsTheFirstRunAndCheatsNeedTheCheatKey()
    {
        GameManager manager = StartGame();
        Assert.True(manager.IsFirstInstall());
        // Only the key pockiecheat turns the cheat on; any other string leaves it off.
        manager.ActivateCheat("someone", true);
        Assert.False(manager.IsCheatActive);
        manager.ActivateCheat("pockiecheat", true);
        Assert.True(manager.IsCheatActive);

        // The data folder is kept, so the second start reads the first run's state: first install
        // is over and the cheat is still active. Sources are set again after the reset, as in the
        // constructor.
        EngineLoop.Reset();
        SingletonComponent<AssetBundleManager>.Instance.SetSourceTypes(ServerSourceAddress.Local, XmlSourceType.Local, string.Empty);
        manager = StartGame();
        Assert.False(manager.IsFirstInstall());
        Assert.True(manager.IsCheatActive);
    }

    // The cheat menu as CheatHelper's button would open its prefab (not shipped): its lists, the button template and
    // the input field; the player picks General, Coin and Add, types an amount and presses the do button.
    [Fact]
    public void TheCheatPopUpListsTheCheatsAndRunsAnActionOnItsInput()
    {
        // A full boot on its own folder gives InventoryManager a coin balance to compare against.
        GameStart.Boot(GameStart.NewDataFolder());
        int coins = InventoryManager.Instance.Coin;
        GameStart.UiRoot();
        CheatPopUp popUp = GameStart.PopUp<CheatPopUp>();
        GameObject popUpObject = popUp.gameObject;
        popUp.categoryGrid = Child<UIGrid>(popUpObject, "Categories");
        popUp.cheatGrid = Child<UIGrid>(popUpObject, "Cheats");
        popUp.actionGrid = Child<UIGrid>(popUpObject, "Actions");
        popUp.inputField = Child<UIInput>(popUpObject, "Input");
        popUp.doButton = Child<UIButton>(popUpObject, "Do");
        popUp.buttonTemplate = Child<UIButton>(popUpObject, "Template").gameObject;
        // The template gets a label child and is hidden before the pop-up is shown.
        Child<UILabel>(popUp.buttonTemplate, "Label");
        popUp.buttonTemplate.SetActive(false);
        popUpObject.SetActive(true);
        // One frame lets the pop-up fill its grids, so the category, cheat and action buttons can
        // be found by name.
        EngineLoop.RunFrame();

        popUp.categoryGrid.transform.Find("General").SendMessage("OnClick");
        popUp.cheatGrid.transform.Find("Coin").SendMessage("OnClick");
        popUp.actionGrid.transform.Find("Add").SendMessage("OnClick");
        // Choosing Add puts 100000 in the input; it is replaced by 250, so the balance must rise
        // by exactly 250.
        Assert.Equal("100000", popUp.inputField.value);
        popUp.inputField.value = "250";
        popUp.doButton.SendMessage("OnClick");

        Assert.Equal(coins + 250, InventoryManager.Instance.Coin);
    }

    /// <summary>
    /// Creates a named child under the given parent and returns the component of type T added to
    /// it.
    /// </summary>
    private static T Child<T>(GameObject parent, string name) where T : Component
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child.AddComponent<T>();
    }

    [Fact]
    public void StateChangesAreToldOnceAndCooldownCostsPerStartedMinute()
    {
        GameManager manager = StartGame();
        var states = new List<GameStateKeys>();
        // List.Add as the handler records every event, in order.
        manager.StateChanged += states.Add;
        manager.ChangeGameState(GameStateKeys.Decoration);
        // Repeating the current state raises no event, so only two entries are expected.
        manager.ChangeGameState(GameStateKeys.Decoration);
        manager.ChangeGameState(GameStateKeys.Action);
        Assert.Equal(new List<GameStateKeys> { GameStateKeys.Decoration, GameStateKeys.Action }, states);

        // A cost of 0 for 0 and 2 for 61 are the expected values.
        Assert.Equal(0, manager.GetSkillItemCooldownResetCost(0));
        Assert.Equal(2, manager.GetSkillItemCooldownResetCost(61));
    }

    [Fact]
    public void TheStartSceneWaitsForEveryManagerAndIsTheOneChosenWhenTheyAreReady()
    {
        // stands where the first commit's InitializeManagers does: a manager that picks the first-time scene once ready
        var initializer = new GameObject("initializer").AddComponent<StartSceneChooser>();
        GameManager manager = ManagerBase<GameManager>.Instance;
        // The manager is ready, but for five more frames the scene must stay on neither target
        // while the chooser is not ready.
        Assert.True(EngineLoop.RunUntil(manager.IsReady, 200));
        EngineLoop.RunFrames(5);
        Assert.NotEqual("StyleShop_FirstTime", SceneManager.GetActiveScene().name);
        Assert.NotEqual("3DRoom", SceneManager.GetActiveScene().name);

        initializer.ready = true;
        Assert.True(EngineLoop.RunUntil(() => GameManager.IsActiveScene("StyleShop_FirstTime"), 5));
        Assert.Equal("StyleShop_FirstTime", manager.GetCurrentSceneHistory().SceneName);
        // The chooser was destroyed along with the scene it lived in.
        Assert.True(initializer == null);
    }

    /// <summary>
    /// A Manager-tagged IManager whose readiness the test sets by hand; once it is ready, its
    /// coroutine names the first-time scene as the start scene.
    /// </summary>
    private class StartSceneChooser : MonoBehaviour, IManager
    {
        public bool ready;

        private void Awake()
        {
            // The Manager tag is what makes the start wait for this object.
            tag = "Manager";
        }

        private IEnumerator Start()
        {
            yield return new WaitUntil(() => ready);
            ManagerBase<GameManager>.Instance.startSceneName = "StyleShop_FirstTime";
        }

        public bool IsReady()
        {
            return ready;
        }

        public void Save()
        {
        }
    }
}
