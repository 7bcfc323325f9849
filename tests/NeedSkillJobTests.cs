using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The needs and skills jobs, tried on a booted game through the first commit's own calls.
public class NeedSkillJobTests
{
    private const int CollectionCardUse = 2403030;

    private readonly string dataFolder = GameStart.NewDataFolder();

    public NeedSkillJobTests()
    {
        GameStart.Boot(dataFolder);
    }

    private static void RunSeconds(float seconds, float step = 10f)
    {
        EngineLoop.FrameStep = step;
        try
        {
            EngineLoop.RunFrames(Mathf.CeilToInt(seconds / step));
        }
        finally
        {
            EngineLoop.FrameStep = 1f / 30f;
        }
    }

    // An item's use panel as its prefab holds it: the use and close buttons, the progress label, slider and tween;
    // left inactive until its own parts are set.
    private static T InteractionPanel<T>(string name) where T : InteractionPanelUI<T>
    {
        var panel = new GameObject(name);
        panel.SetActive(false);
        T ui = panel.AddComponent<T>();
        ui.useButton = NGUITools.AddChild(panel).AddComponent<UIButton>();
        ui.useButtonTween = ui.useButton.gameObject.AddComponent<TweenScale>();
        ui.closeButton = NGUITools.AddChild(panel).AddComponent<UIButton>();
        ui.progressLabel = NGUITools.AddChild(panel).AddComponent<LocalizedLabelUI>();
        ui.interactionProgress = NGUITools.AddChild(panel).AddComponent<SliderEase>();
        ui.tweenPos = panel.AddComponent<TweenPosition>();
        return ui;
    }

    // The owned fridge placed in the house, and its use panel as its prefab holds it (with the cooldown's label, the
    // speed-up button and the table that aligns them). The fridge is used from level 2 on.
    private static SkillItemController PlaceFridge(out SkillInteractionPanelUI ui)
    {
        GameStart.EnterHouse();
        LevelManager.Instance.AddExperience(LevelManager.Instance.GetLevelInfo(2).Experience, 1408000);
        SkillItemController fridge = GameStart.PlaceDecoration<SkillItemController>(4002);
        ui = InteractionPanel<SkillInteractionPanelUI>("SkillItemInteractionUI");
        ui.gameObject.AddComponent<UITable>();
        ui.skillIcon = NGUITools.AddChild(ui.gameObject).AddComponent<SkillIconSprite>();
        ui.progressUI = NGUITools.AddChild(ui.gameObject).AddComponent<SkillProgressUI>();
        ui.cooldownLabel = NGUITools.AddChild(ui.gameObject).AddComponent<TimeDifferenceUI>();
        ui.speedUpButton = NGUITools.AddChild(ui.gameObject).AddComponent<UIButton>();
        ui.speedUpPriceLabel = NGUITools.AddChild(ui.gameObject).AddComponent<UILabel>();
        ui.gameObject.SetActive(true);
        return fridge;
    }

    [Fact]
    public void TheGameStartsTheHouseCharacterNeedSkillIdleRequestAndTutorialManagers()
    {
        Assert.True(HouseManager.IsManagerActiveAndReady());
        Assert.True(CharacterManager.IsManagerActiveAndReady());
        Assert.True(NeedManager.IsManagerActiveAndReady());
        Assert.True(SkillManager.IsManagerActiveAndReady());
        Assert.True(IdleRequestManager.Instance.IsReady());
        Assert.True(TutorialManager.Instance.IsReady());
    }

    // The farm entered from the house: the pop-up of places (as its prefab holds it) goes to the farm scene, which holds
    // the camera, the interface's centre, the seed selection panel, the time display, the touch control and
    // FarmSceneLoader, which unlocks the plots the player may use, builds them and brings the character in.
    private static void EnterFarm()
    {
        GoToScenePopUp places = GameStart.PopUp<GoToScenePopUp>();
        places.closeButton = NGUITools.AddChild(places.gameObject).AddComponent<UIButton>();
        places.closeButton.gameObject.AddComponent<UIPlayTween>();
        places.gameObject.SetActive(true);
        EngineLoop.RunFrame();
        places.GoToScene(places.scene_farm);
        EngineLoop.RunFrame();
        Assert.Equal("Farm", SceneManager.GetActiveScene().name);
        new GameObject("Main Camera", typeof(Camera), typeof(CameraScrollController)).tag = "MainCamera";
        GameStart.UiRoot();
        new GameObject("Center").AddComponent<UIAnchor>().side = UIAnchor.Side.Center;
        new GameObject("FarmSeedSelectionPanel", typeof(TweenPosition), typeof(UIGrid)).AddComponent<FarmSeedSelectionPanel>();
        new GameObject("FarmTimeBuyoutControl").AddComponent<FarmTimeBuyoutControl>();
        new GameObject("FarmUserControl").AddComponent<FarmUserControl>();
        new GameObject("FarmSceneLoader").AddComponent<FarmSceneLoader>();
        Assert.True(EngineLoop.RunUntil(() => FarmPlayerController.Instance != null, 60));
    }

    // The character stands in the scene: active, at the scene's spawn point.
    private static void AssertCharacterStandsInTheScene()
    {
        GameObject character = CharacterManager.Instance.character;
        Assert.True(character != null && character.activeInHierarchy);
        Assert.Equal("SpawnPoint", character.transform.parent.tag);
    }

    // The growing seed on the plot tapped, and the buy-out button of the time display it shows pressed.
    private static void BuyOutTheSeedsTime(FarmEntityIngamePlot plot)
    {
        GameStart.NoMissingSprite(plot.OnClick);
        TimeBuyoutUI display = Object.FindObjectOfType<TimeBuyoutUI>();
        EventDelegate.Execute(display.GetComponent<UIButton>().onClick);
        EngineLoop.RunFrames(2);
        Assert.Null(Object.FindObjectOfType<TimeBuyoutUI>());
    }

    // The farm manager is started with the others at the boot. The player goes from the house to the farm, taps the locked plot and then the free one, picks wheat from the row the
    // seed selection lists, buys out its growing time from the time display of the growing seed, taps it again to
    // harvest it, and goes home with the HUD's home button; the character goes along.
    [Fact]
    public void WheatPlantedOnTheFarmScenesPlotIsHarvestedAndTheHarvestIsReadBackAfterARestart()
    {
        Assert.True(FarmManager.IsManagerActiveAndReady());
        FarmManager farm = FarmManager.Instance;
        Assert.DoesNotContain(farm.FarmEntityInstanceList, farm.isUnlocked);
        InventoryManager.Instance.IncreaseInventoryItem(CurrencyTypes.Coin, 10, 0);
        int wheat = CollectibleItemManager.Instance.GetPlayerItemQuantity(6003);
        GameStart.EnterHouse();

        EnterFarm();
        AssertCharacterStandsInTheScene();
        Assert.Single(Object.FindObjectsOfType<FarmEntityIngamePlot>(), p => !p.isUnlocked()).OnClick();
        FarmEntityIngamePlot plot = Assert.Single(Object.FindObjectsOfType<FarmEntityIngamePlot>(), p => p.isUnlocked());
        plot.OnClick();
        FarmSeedSelectionPanel.Instance.GetComponentsInChildren<FarmSeedSelectionButtonUI>().Single(row => row.TargetSeed.ItemInfo.Name == "farm_seed_wheat_default").ButtonSelected();
        Assert.True(EngineLoop.RunUntil(() => plot.HasSeedOnSelf, 600));
        Assert.Equal(0, InventoryManager.Instance.Coin);

        // the growing seed's time is bought out from its time display: refused without cash, bought with it
        Assert.Equal(0, InventoryManager.Instance.GetCurrentCurrency(CurrencyTypes.Cash));
        BuyOutTheSeedsTime(plot);
        Assert.True(farm.doesTimeEntryExists(plot.LinkedFarmEntityInstance));
        InventoryManager.Instance.IncreaseInventoryItem(CurrencyTypes.Cash, 100, 0);
        BuyOutTheSeedsTime(plot);
        Assert.False(farm.doesTimeEntryExists(plot.LinkedFarmEntityInstance));
        Assert.InRange(InventoryManager.Instance.GetCurrentCurrency(CurrencyTypes.Cash), 1, 99);

        plot.OnClick();
        Assert.True(EngineLoop.RunUntil(() => !plot.HasSeedOnSelf, 600));
        Assert.Equal(wheat + 1, CollectibleItemManager.Instance.GetPlayerItemQuantity(6003));
        new GameObject("MainUI").AddComponent<MainUI>().GoToHomeFromFarm();
        EngineLoop.RunFrame();
        Assert.Equal("3DRoom", SceneManager.GetActiveScene().name);
        RoomController room = GameStart.HouseScene();
        Assert.True(EngineLoop.RunUntil(() => room.IsReady, 600));
        AssertCharacterStandsInTheScene();
        EngineLoop.Quit();

        GameStart.Boot(dataFolder);
        Assert.Equal(wheat + 1, CollectibleItemManager.Instance.GetPlayerItemQuantity(6003));
    }

    // The character's graph (not shipped) asks the idle request system for a request while the character idles; once the
    // collection's start time has passed, the hungry character's request is shown in its bubble, and pressing the bubble
    // guides the character to the dining table of the house, the item that fills its hunger.
    [Fact]
    public void AHungryIdleCharactersRequestIsShownAndPressingItsBubbleGuidesItToAnItemThatFillsTheNeed()
    {
        GameStart.EnterHouse();
        NeedItemController table = GameStart.PlaceDecoration<NeedItemController>(4007);
        NeedManager.Instance.DecreaseNeed("Hunger", 100, 0);
        RunSeconds(IdleRequestManager.Instance.idleRequestCollection.idleStartTime);

        GameStart.NoMissingSprite(IdleRequestManager.Instance.ShowIdleRequest);
        IdleRequestBubbleUI bubble = IdleRequestBubbleUI.Instance;
        PlayMakerFSM character = bubble.PlayerFsm;
        Assert.Equal("idle_use_need_item_hunger", bubble.idleRequest.Name);
        Assert.Equal("CharacterBubble", character.Fsm.SentEvents.Last());

        EventDelegate.Execute(bubble.Button.onClick);
        EngineLoop.RunFrames(2);
        Assert.True(bubble == null);
        Assert.Contains("CharacterBubbleFinished", character.Fsm.SentEvents);
        Assert.Equal("InteractWithDecoration", character.Fsm.SentEvents.Last());
        Assert.Equal(table.gameObject, character.FsmVariables.GetFsmGameObject("DecorationItemSelected").Value);
    }

    [Fact]
    public void NeedsFallOneAPeriodAtTheirCollectionsRate()
    {
        NeedManager needs = NeedManager.Instance;
        var before = new Dictionary<string, int>();
        foreach (string name in NeedManager.NeedList)
        {
            before[name] = needs.GetNeedDetails(name).CurrentValue;
        }

        RunSeconds(310f);

        foreach (string name in NeedManager.NeedList)
        {
            ActiveNeed need = needs.GetNeedDetails(name);
            Assert.Equal(before[name] - 310 / need.Need.ChangeFrequencyInSeconds, need.CurrentValue);
        }
    }

    // A muffin used from the collection fills hunger; a smoothie used, or bought and used, from the energy offer's row
    // fills energy; each is spent.
    [Fact]
    public void UsingAMuffinOrASmoothieFromTheCollectionOrTheEnergyOfferFillsItsNeedOrEnergyAndSpendsIt()
    {
        GameStart.EnterHouse();
        CollectibleItemManager items = CollectibleItemManager.Instance;
        items.AddPlayerItemQuantityBy(6002, 1, 0);
        NeedManager.Instance.DecreaseNeed("Hunger", 50, 0);
        int hunger = NeedManager.Instance.GetNeedDetails("Hunger").CurrentValue;

        items.UseItem(items.GetItem(6002), false, CollectionCardUse, 6002);

        Assert.Equal(hunger + 40, NeedManager.Instance.GetNeedDetails("Hunger").CurrentValue);
        Assert.Equal(0, items.GetPlayerItemQuantity(6002));

        // the energy offer lists the smoothie; the player has one, and its row's use button uses it
        items.AddPlayerItemQuantityBy(6001, 1, 0);
        ScoreManager.Instance.DecreaseScore(ScoreType.Energy, 20, 0);
        int energy = ScoreManager.Instance.GetScoreDetails(ScoreType.Energy).CurrentValue;
        int smoothie = items.GetItem(6001).UseAction.Rewards[0].GetRealValue();
        EventDelegate.Execute(EnergyOffer().UseButton.onClick);
        Assert.Equal(energy + smoothie, ScoreManager.Instance.GetScoreDetails(ScoreType.Energy).CurrentValue);
        Assert.Equal(0, items.GetPlayerItemQuantity(6001));

        // with none left, the row's buy-and-use button buys one for its cash and uses it
        InventoryManager.Instance.IncreaseInventoryItem(CurrencyTypes.Cash, 5, 0);
        EventDelegate.Execute(EnergyOffer().BuyAndUseButton.onClick);
        Assert.Equal(energy + 2 * smoothie, ScoreManager.Instance.GetScoreDetails(ScoreType.Energy).CurrentValue);
        Assert.Equal(5 - items.GetItem(6001).ItemInfo.Price.Amount, InventoryManager.Instance.GetCurrentCurrency(CurrencyTypes.Cash));
        Assert.Equal(0, items.GetPlayerItemQuantity(6001));
    }

    // The energy offer (MainUI's energy button), as its prefab holds it: its close button and the grid of booster rows.
    private static OfferBoosterUI EnergyOffer()
    {
        BoosterOfferPopUp popUp = GameStart.PopUp<BoosterOfferPopUp>();
        UIGrid grid = NGUITools.AddChild(popUp.gameObject).AddComponent<UIGrid>();
        typeof(BoosterOfferPopUp).GetField("_closeButton", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(popUp, NGUITools.AddChild(popUp.gameObject).AddComponent<UIButton>());
        typeof(BoosterOfferPopUp).GetField("_boosterGrid", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(popUp, grid);
        popUp.popUpData = new BoosterOfferPopUp.PopUpData { OfferType = BoosterOfferType.Energy };
        GameStart.NoMissingSprite(() =>
        {
            popUp.gameObject.SetActive(true);
            EngineLoop.RunFrame();
        });
        return Assert.Single(grid.GetComponentsInChildren<OfferBoosterUI>());
    }

    // A tap on the floor: the floor's scrolling hands a short touch to its CharacterMoveController, which sends the
    // character's graph (not shipped) the point to walk to; the graph has the character walk there.
    [Fact]
    public void ATapOnTheFloorWalksTheCharacterToThePoint()
    {
        GameStart.EnterHouse();
        PlayerController character = CharacterManager.Instance.character.GetComponent<PlayerController>();
        ScrollOverBackground floor = GameObject.FindWithTag("Floor").GetComponent<ScrollOverBackground>();
        Vector2 tap = (Vector2)Camera.main.WorldToScreenPoint(character.transform.position) + new Vector2(200f, 0f);
        floor.TouchDetected(new Touch { phase = TouchPhase.Began, position = tap });
        floor.TouchDetected(new Touch { phase = TouchPhase.Ended, position = tap });
        PlayMakerFSM graph = CharacterManager.Instance.PlayerFsm;
        Assert.Equal("MoveToPosition", graph.Fsm.SentEvents.Last());
        Vector3 point = graph.FsmVariables.GetFsmVector3("TouchPosition").Value;
        Assert.True(point.x - character.transform.position.x > 1f);

        character.MoveToPosition(point);

        Assert.True(EngineLoop.RunUntil(() => Mathf.Abs(character.transform.position.x - point.x) < 0.01f, 600));
        Assert.Equal("CharacterReady", graph.Fsm.SentEvents.Last());
    }

    // A tap on a placed item: the touch manager hands the finger's touch to the item under it.
    private static void Tap(ItemController item)
    {
        DecorationItemController decoration = item.GetComponent<DecorationItemController>();
        decoration.TouchDetected(new Touch { phase = TouchPhase.Began });
        decoration.TouchDetected(new Touch { phase = TouchPhase.Ended });
    }

    // The character's graph (not shipped) on a tapped item: once the character stands at the item selected, it makes it
    // the item interacted with, prepares its panel and starts the interaction.
    private static void ReachTappedItem(ItemController item)
    {
        PlayMakerFSM character = CharacterManager.Instance.PlayerFsm;
        Assert.Equal(item.gameObject, character.FsmVariables.GetFsmGameObject("DecorationItemSelected").Value);
        character.FsmVariables.GetFsmGameObject("DecorationItemInteracted").Value = item.gameObject;
        character.Fsm.SentEvents.Clear();
        item.PrepareUiForInteraction();
        item.StartInteraction();
        EngineLoop.RunFrames(2);
    }

    // The graph again, when the character's interaction sends its exit and then its end: it hands them to the item.
    private static void EndInteraction(ItemController item)
    {
        List<string> events = CharacterManager.Instance.PlayerFsm.Fsm.SentEvents;
        Assert.True(EngineLoop.RunUntil(() => events.Contains("ItemInteractionExit"), 600));
        item.GetComponent<InteractiveDecorationItem>().InteractionExit(true);
        Assert.True(EngineLoop.RunUntil(() => events.Contains("ItemInteractionFinished"), 600));
        item.GetComponent<InteractiveDecorationItem>().InteractionFinished(true);
    }

    // The HUD's needs menu and the bed's use panel as their prefabs hold them; the bed is tapped, and the use button
    // pressed until Rest is full ends the use: the panel closes and touch comes back.
    [Fact]
    public void UsingTheBedFromItsPanelRestoresRestAndTakesEnergy()
    {
        GameStart.EnterHouse();
        var menu = new GameObject("NeedsMenu");
        menu.SetActive(false);
        menu.AddComponent<NeedsButtonUI>();
        NeedsMenuUIController needsMenu = menu.AddComponent<NeedsMenuUIController>();
        needsMenu.needGrid = NGUITools.AddChild(menu).AddComponent<UIGrid>();
        needsMenu.tweenNotify = menu.AddComponent<TweenScale>();
        needsMenu.tweenPosition = menu.AddComponent<TweenPosition>();
        menu.SetActive(true);
        // its Start shows the needs, which hide again after their show time
        RunSeconds(40f);
        Assert.Equal(AnimationOrTween.Direction.Reverse, needsMenu.tweenPosition.direction);
        NeedItemController bed = GameStart.PlaceDecoration<NeedItemController>(4001);
        NeedManager.Instance.DecreaseNeed("Rest", 100, 0);
        NeedManager.Instance.IncreaseNeed("Rest", 70, 0);
        int energy = ScoreManager.Instance.GetScoreDetails(ScoreType.Energy).CurrentValue;
        NeedInteractionPanelUI panel = InteractionPanel<NeedInteractionPanelUI>("NeedItemInteractionUI");
        panel.iconSprite = NGUITools.AddChild(panel.gameObject).AddComponent<UISprite>();
        panel.interactionProgress.GetComponent<UIProgressBar>().foregroundWidget = NGUITools.AddChild(panel.gameObject).AddComponent<UISprite>();
        panel.gameObject.SetActive(true);

        Tap(bed);
        ReachTappedItem(bed);
        Assert.True(panel.IsOpen);
        Assert.EndsWith("]Filling up Rest", panel.progressLabel.GetText());
        Assert.False(TouchManager.Instance.isActive);
        panel.UseButtonClicked();

        Assert.Equal(100, NeedManager.Instance.GetNeedDetails("Rest").CurrentValue);
        Assert.Equal(energy - 1, ScoreManager.Instance.GetScoreDetails(ScoreType.Energy).CurrentValue);
        EndInteraction(bed);
        Assert.False(panel.IsOpen);
        Assert.True(TouchManager.Instance.isActive);
    }

    // The fridge tapped while Rest is critical is not used: the character shows the need's bubble. Rested, the fridge is
    // tapped and used from its panel: each use adds cooking experience, the milestone's use ends the use
    // and pays the milestone (coins and cooking experience), the fridge wears and rests; after its cooldown its panel shows Use again, and two more uses
    // reach the next cooking level with its rewards, and are counted after a restart.
    [Fact]
    public void UsingTheFridgeToItsMilestonePaysItWearsItAndRestsItUntilItsCooldownEnds()
    {
        SkillItemController fridge = PlaceFridge(out SkillInteractionPanelUI panel);
        ActiveSkillItem item = fridge.ActiveSkillItem;
        ActiveSkill cooking = SkillManager.Instance.GetSkillDetails(SkillType.COOKING);
        DecorationDurability durability = fridge.GetComponent<DecorationDurability>();
        int wear = durability.currentDurability;
        int coins = InventoryManager.Instance.GetCurrentCurrency(CurrencyTypes.Coin);
        NeedManager.Instance.DecreaseNeed("Rest", 100, 0);
        List<string> events = CharacterManager.Instance.PlayerFsm.Fsm.SentEvents;
        events.Clear();
        List<string> log = StoreJobTests.Logged(() =>
        {
            Tap(fridge);
            EngineLoop.RunFrames(2);
        });
        // the bubble is shown while the need's animation plays (not shipped: it has no length, so it ends at once), its
        // unshipped icon skipped
        Assert.DoesNotContain(log, line => line.Contains("Parameter 0 is null"));
        Assert.Equal(new[] { "ItemInteractionCanceled", "CharacterReady", "CharacterBubble", "CharacterBubbleFinished", "CharacterReady" }, events);
        NeedManager.Instance.IncreaseNeed("Rest", 100, 0);

        Tap(fridge);
        ReachTappedItem(fridge);
        Assert.True(panel.useButton.gameObject.activeSelf);
        for (int use = 0; use < 3; use++)
        {
            panel.UseButtonClicked();
        }
        Assert.Equal(6, cooking.CurrentValue);
        EndInteraction(fridge);
        Assert.False(panel.IsOpen);
        Assert.True(TouchManager.Instance.isActive);
        Assert.Equal(8, cooking.CurrentValue);
        Assert.Equal(coins + 10, InventoryManager.Instance.GetCurrentCurrency(CurrencyTypes.Coin));
        Assert.Equal(wear - 1, durability.currentDurability);
        Assert.False(item.IsUsable);
        Assert.Equal(1, item.Milestone);

        RunSeconds(305f);
        Assert.True(item.IsUsable);
        Assert.Equal(0, SkillManager.Instance.GetActiveSkillItemCooldown(item));
        Tap(fridge);
        ReachTappedItem(fridge);
        Assert.True(panel.useButton.gameObject.activeSelf);
        Assert.False(panel.cooldownLabel.gameObject.activeSelf);
        panel.UseButtonClicked();
        panel.UseButtonClicked();
        Assert.Equal(12, cooking.CurrentValue);
        Assert.Equal(2, cooking.CurrentLevel);
        Assert.Equal(coins + 10 + 30, InventoryManager.Instance.GetCurrentCurrency(CurrencyTypes.Coin));

        // what the skill manager saves at quit is sent, whichever quits first
        Assert.Equal(2, item.MilestoneUseCounter);
        EngineLoop.Quit();
        GameStart.Boot(dataFolder);
        Assert.Equal(2, SkillManager.Instance.GetActiveSkillItemsByGeneratedId(item.GeneratedId).MilestoneUseCounter);
    }

    private static T Widget<T>(GameObject parent) where T : Component
    {
        return NGUITools.AddChild(parent).AddComponent<T>();
    }

    private static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }

    // The skills pop-up, as its prefab holds it (its close button, the tab controller, and the tab loader with its tab
    // grid, its panels and its tab button and content panel templates), starts the skill tutorial, whose pop-up is not
    // shipped: the step is skipped, the tutorial ends and the pop-up queues run again. The cooking tab lists its
    // mini-game and decoration rows; the fruit cutter's row opens its bubble, whose button loads the game.
    [Fact]
    public void TheSkillsPopUpListsASkillsRowsAndStartsItsMiniGameFromTheRowsBubble()
    {
        GameStart.UiRoot();
        SkillsPopUp popUp = GameStart.PopUp<SkillsPopUp>();
        GameObject popUpObject = popUp.gameObject;
        popUp.closeButton = Widget<UIButton>(popUpObject);
        popUp.closeButton.gameObject.AddComponent<UIPlayTween>();
        popUpObject.AddComponent<TabController>();
        SkillsPopUpTabLoader tabs = popUpObject.AddComponent<SkillsPopUpTabLoader>();
        SetField(tabs, "skillTabButtonGrid", Widget<UIGrid>(popUpObject));
        SetField(tabs, "skillPanels", NGUITools.AddChild(popUpObject));
        var tabButton = new GameObject("SkillTabButton", typeof(UIButton), typeof(TabButton), typeof(SkillTabButtonController));
        tabButton.SetActive(false);
        SetField(tabs, "skillTabButtonPrefab", tabButton);
        var content = new GameObject("SkillContentPanel");
        content.SetActive(false);
        SkillsPopUpPanelController panel = content.AddComponent<SkillsPopUpPanelController>();
        SetField(panel, "skillItemTable", Widget<UITable>(Widget<UIScrollView>(content).gameObject));
        SetField(panel, "skillProgressBar", Widget<SliderEase>(content).GetComponent<UIProgressBar>());
        foreach (string label in new[] { "skillTitle", "skillExperienceLabel", "gemRewardAmountLabel" })
        {
            SetField(panel, label, Widget<UILabel>(content));
        }
        SetField(tabs, "skillContentPanel", content);
        GameStart.NoMissingSprite(() =>
        {
            popUpObject.SetActive(true);
            EngineLoop.RunFrames(5);
        });

        Assert.True(TutorialManager.Instance.GetTutorial(TutorialType.SkillTutorial).tutorialDone);
        Assert.False(PopUpManager.Instance.BlockPopUpQueues);

        popUpObject.GetComponentsInChildren<SkillTabButtonController>().Single(tab => tab.ToDisplaySkill.SkillInfo.Type == SkillType.COOKING).GetComponent<TabButton>().ActivateTab();
        EngineLoop.RunFrames(2);
        SkillsPopUpItemMiniGame game = Assert.Single(popUpObject.GetComponentsInChildren<SkillsPopUpItemMiniGame>());
        Assert.Equal(Minigame.FruitCutter, game.MiniGameMeta.selfName);
        Assert.Equal(4002, Assert.Single(popUpObject.GetComponentsInChildren<SkillsPopUpItemDecoration>()).Decoration.ItemInfo.Id);

        EventDelegate.Execute(game.conditionalGroups[(int)SkillsPopUpItemBase.State.Unlocked].GetComponentInChildren<UIButton>().onClick);
        EngineLoop.RunFrames(2);
        EventDelegate.Execute(game.GetComponentInChildren<SkillsItemInformationBubbleUIMiniGame>().GetComponentInChildren<UIButton>().onClick);
        Assert.True(EngineLoop.RunUntil(() => GameManager.IsActiveScene("FruitCutter"), 100));
    }

    [Fact]
    public void EveryShippedSkillItemIsAnInteractiveDecorationWithItsSkillsRequirementAndAnInteraction()
    {
        foreach (SkillType type in new[] { SkillType.COOKING, SkillType.Farming })
        {
            foreach (SkillItem item in SkillManager.Instance.GetSkillItems(type))
            {
                Decoration decoration = StorageManager.Instance.decorItemCollection.GetDecorationDetailsById(item.DecorationId);
                Assert.True(decoration.IsSkillItem());
                Assert.Equal(1, decoration.ItemInfo.GetRequiredSkill(type));
                Assert.NotNull(item.SegmentedAction);
            }
        }
    }

    [Fact]
    public void CookingsRewardsSummedOverItsLevelsLeaveEachLevelsRewardAsShipped()
    {
        Skill cooking = SkillManager.Instance.GetSkillContainer().GetSkill(1);
        Assert.Equal(190, cooking.GetRewardsBetweenLevels(0, 3).Single(reward => reward.Type == (int)RewardType.Coin).Value);
        Assert.Equal(30, Assert.Single(cooking.GetRewards(1)).Value);
    }

    [Fact]
    public void NeedsStayWithinZeroAndCapacityAndANeedBelowTheLowestLimitIsCritical()
    {
        NeedManager needs = NeedManager.Instance;

        needs.IncreaseNeed("Fun", 500, 0);
        Assert.True(needs.IsNeedFull("Fun"));
        Assert.Equal(100, needs.GetNeedDetails("Fun").CurrentValue);

        needs.DecreaseNeed("Rest", 500, 0);
        Assert.Equal(0, needs.GetNeedDetails("Rest").CurrentValue);
        Assert.True(needs.IsNeedInCriticalLevel("Rest"));
        Assert.Contains(needs.GetNeedDetails("Rest"), needs.GetCriticalNeeds());
        Assert.True(needs.HasCriticalNeed());
    }

    // The collection pop-up's CollectionController as its prefab holds it: the tab template (a type button whose two
    // faces have a localized label and an image), the grid of tabs and the panels.
    [Fact]
    public void TheCollectionPopUpBuildsTheBoostersTab()
    {
        var popUp = new GameObject("CollectionPopUp");
        popUp.SetActive(false);
        CollectionController collection = popUp.AddComponent<CollectionController>();
        collection.typeGrid = new GameObject("TypeGrid").AddComponent<UIGrid>();
        collection.typeGrid.transform.parent = popUp.transform;
        collection.panels = new GameObject("Panels");
        collection.panels.transform.parent = popUp.transform;
        collection.CollectionContentRootTemplate = new GameObject("CollectionContentRoot");
        collection.TypeButtonTemplate = new GameObject("TypeButton", typeof(TabButton));
        collection.TypeButtonTemplate.transform.parent = popUp.transform;
        TypeButtonController typeButton = collection.TypeButtonTemplate.AddComponent<TypeButtonController>();
        typeButton.selectedLabel = new GameObject("Selected", typeof(UILabel), typeof(LocalizedLabelUI)).GetComponent<UILabel>();
        typeButton.unselectedLabel = new GameObject("Unselected", typeof(UILabel), typeof(LocalizedLabelUI)).GetComponent<UILabel>();
        typeButton.selectedImage = typeButton.selectedLabel.gameObject.AddComponent<UISprite>();
        typeButton.unselectedImage = typeButton.unselectedLabel.gameObject.AddComponent<UISprite>();
        typeButton.selectedLabel.transform.parent = typeButton.unselectedLabel.transform.parent = collection.TypeButtonTemplate.transform;
        popUp.SetActive(true);
        EngineLoop.RunFrames(2);

        TypeButtonController tab = Assert.Single(collection.typeGrid.GetComponentsInChildren<TypeButtonController>());
        Assert.EndsWith("Boosters", tab.selectedLabel.text);
        Assert.EndsWith("Boosters", tab.unselectedLabel.text);
        // closed while the atlas manager its buttons release their sprites to is there
        Object.DestroyImmediate(popUp);
    }
}
