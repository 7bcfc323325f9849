using System.Collections.Generic;
using System.Linq;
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

    // The owned fridge placed in the house, and what its panel's prefab holds for the use button's handler
    // (SkillItemController.ApplyInteractionResult, which throws the action's rewards as drops and counts the use).
    private static SkillItemController PlaceFridge()
    {
        GameStart.EnterHouse();
        SkillItemController fridge = GameStart.PlaceDecoration<SkillItemController>(4002);
        SkillInteractionPanelUI ui = InteractionPanel<SkillInteractionPanelUI>("SkillItemInteractionUI");
        ui.skillIcon = NGUITools.AddChild(ui.gameObject).AddComponent<SkillIconSprite>();
        ui.progressUI = NGUITools.AddChild(ui.gameObject).AddComponent<SkillProgressUI>();
        ui.gameObject.SetActive(true);
        ui.SetSkillItem(fridge, fridge.ActiveSkillItem);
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

    // The farm scene as it holds it: the camera, the interface's centre, the seed selection panel, the time display,
    // the touch control and FarmSceneLoader, which unlocks the plots the player may use, builds them and brings the
    // character in.
    private static void EnterFarm()
    {
        SceneManager.LoadScene("Farm");
        EngineLoop.RunFrame();
        new GameObject("Main Camera", typeof(Camera), typeof(CameraScrollController)).tag = "MainCamera";
        GameStart.UiRoot();
        new GameObject("Center").AddComponent<UIAnchor>().side = UIAnchor.Side.Center;
        new GameObject("FarmSeedSelectionPanel", typeof(TweenPosition), typeof(UIGrid)).AddComponent<FarmSeedSelectionPanel>();
        new GameObject("FarmTimeBuyoutControl").AddComponent<FarmTimeBuyoutControl>();
        new GameObject("FarmUserControl").AddComponent<FarmUserControl>();
        new GameObject("FarmSceneLoader").AddComponent<FarmSceneLoader>();
        Assert.True(EngineLoop.RunUntil(() => FarmPlayerController.Instance != null, 60));
    }

    // The growing seed on the plot tapped, and the buy-out button of the time display it shows pressed.
    private static void BuyOutTheSeedsTime(FarmEntityIngamePlot plot)
    {
        plot.OnClick();
        TimeBuyoutUI display = Object.FindObjectOfType<TimeBuyoutUI>();
        EventDelegate.Execute(display.GetComponent<UIButton>().onClick);
        EngineLoop.RunFrames(2);
        Assert.Null(Object.FindObjectOfType<TimeBuyoutUI>());
    }

    // Nothing in InitializeManagers starts the farm: the farm scene's FarmSceneLoader does, by asking for the manager. The
    // player taps the plot, picks wheat from the row the seed selection lists, buys out its growing time from the time
    // display of the growing seed, and taps it again to harvest it.
    [Fact]
    public void WheatPlantedOnTheFarmScenesPlotIsHarvestedAndTheHarvestIsReadBackAfterARestart()
    {
        FarmManager farm = ManagerBase<FarmManager>.Instance;
        Assert.True(EngineLoop.RunUntil(FarmManager.IsManagerActiveAndReady, 60));
        Assert.DoesNotContain(farm.FarmEntityInstanceList, farm.isUnlocked);
        InventoryManager.Instance.IncreaseInventoryItem(CurrencyTypes.Coin, 10, 0);
        int wheat = CollectibleItemManager.Instance.GetPlayerItemQuantity(6003);

        EnterFarm();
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
        EngineLoop.Quit();

        GameStart.Boot(dataFolder);
        Assert.Equal(wheat + 1, CollectibleItemManager.Instance.GetPlayerItemQuantity(6003));
    }

    // The character's graph (not shipped) asks the idle request system for a request while the character idles; once the
    // collection's start time has passed, the hungry character's request is shown in its bubble. Pressing the bubble runs
    // the request's guidance, which for a need request closes the bubble and hands the character back to its graph.
    [Fact]
    public void AHungryIdleCharactersRequestIsShownAndPressingItsBubbleRunsItsGuidance()
    {
        GameStart.EnterHouse();
        NeedManager.Instance.DecreaseNeed("Hunger", 100, 0);
        RunSeconds(IdleRequestManager.Instance.idleRequestCollection.idleStartTime);

        IdleRequestManager.Instance.ShowIdleRequest();
        IdleRequestBubbleUI bubble = IdleRequestBubbleUI.Instance;
        IdleRequest request = bubble.idleRequest;
        List<string> characterEvents = bubble.PlayerFsm.Fsm.SentEvents;
        Assert.Equal("idle_need_hunger", request.Name);
        Assert.Equal("CharacterBubble", characterEvents.Last());

        EventDelegate.Execute(bubble.Button.onClick);
        EngineLoop.RunFrames(2);
        Assert.Equal("CharacterBubbleFinished", characterEvents.Last());
        Assert.True(bubble == null);
        Assert.True(request.idleRequestActivator.isActive);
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

    [Fact]
    public void UsingAMuffinOrASmoothieFromTheCollectionFillsItsNeedOrEnergyAndSpendsIt()
    {
        GameStart.EnterHouse();
        CollectibleItemManager items = CollectibleItemManager.Instance;
        items.AddPlayerItemQuantityBy(6002, 1, 0);
        NeedManager.Instance.DecreaseNeed("Hunger", 50, 0);
        int hunger = NeedManager.Instance.GetNeedDetails("Hunger").CurrentValue;

        items.UseItem(items.GetItem(6002), false, CollectionCardUse, 6002);

        Assert.Equal(hunger + 40, NeedManager.Instance.GetNeedDetails("Hunger").CurrentValue);
        Assert.Equal(0, items.GetPlayerItemQuantity(6002));

        items.AddPlayerItemQuantityBy(6001, 1, 0);
        ScoreManager.Instance.DecreaseScore(ScoreType.Energy, 20, 0);
        int energy = ScoreManager.Instance.GetScoreDetails(ScoreType.Energy).CurrentValue;
        items.UseItem(items.GetItem(6001), false, CollectionCardUse, 6001);
        Assert.Equal(energy + items.GetItem(6001).UseAction.Rewards[0].GetRealValue(), ScoreManager.Instance.GetScoreDetails(ScoreType.Energy).CurrentValue);
        Assert.Equal(0, items.GetPlayerItemQuantity(6001));
    }

    // The HUD's needs menu and the bed's use panel as their prefabs hold them; the bed is tapped, the character's graph
    // (not shipped) prepares its panel on reaching it, and the panel's use button is pressed.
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
        NeedManager.Instance.DecreaseNeed("Rest", 50, 0);
        int rest = NeedManager.Instance.GetNeedDetails("Rest").CurrentValue;
        int energy = ScoreManager.Instance.GetScoreDetails(ScoreType.Energy).CurrentValue;
        NeedInteractionPanelUI panel = InteractionPanel<NeedInteractionPanelUI>("NeedItemInteractionUI");
        panel.iconSprite = NGUITools.AddChild(panel.gameObject).AddComponent<UISprite>();
        panel.interactionProgress.GetComponent<UIProgressBar>().foregroundWidget = NGUITools.AddChild(panel.gameObject).AddComponent<UISprite>();
        panel.gameObject.SetActive(true);

        Assert.True(bed.GetComponent<InteractiveDecorationItem>().InteractWithItem(bed.DecorInfo));
        bed.PrepareUiForInteraction();
        Assert.True(panel.IsOpen);
        panel.UseButtonClicked();

        Assert.Equal(rest + 30, NeedManager.Instance.GetNeedDetails("Rest").CurrentValue);
        Assert.Equal(energy - 1, ScoreManager.Instance.GetScoreDetails(ScoreType.Energy).CurrentValue);
    }

    [Fact]
    public void UsingTheFridgeAddsCookingExperienceAndReachingTheTargetRaisesTheLevelWithItsRewards()
    {
        SkillItemController fridge = PlaceFridge();
        ActiveSkill cooking = SkillManager.Instance.GetSkillDetails(SkillType.COOKING);
        int coins = InventoryManager.Instance.GetCurrentCurrency(CurrencyTypes.Coin);

        fridge.ApplyInteractionResult();
        Assert.Equal(2, cooking.CurrentValue);
        Assert.Equal(1, cooking.CurrentLevel);

        for (int i = 0; i < 4; i++)
        {
            fridge.ApplyInteractionResult();
        }
        Assert.Equal(10, cooking.CurrentValue);
        Assert.Equal(2, cooking.CurrentLevel);
        Assert.Equal(coins + 30, InventoryManager.Instance.GetCurrentCurrency(CurrencyTypes.Coin));
    }

    [Fact]
    public void ASkillItemRestsAfterItsMilestoneUsesUntilItsCooldownEnds()
    {
        SkillItemController placed = PlaceFridge();
        ActiveSkillItem fridge = placed.ActiveSkillItem;

        placed.ApplyInteractionResult();
        placed.ApplyInteractionResult();
        Assert.True(fridge.IsUsable);
        placed.ApplyInteractionResult();
        Assert.False(fridge.IsUsable);
        Assert.Equal(1, fridge.Milestone);

        RunSeconds(310f);

        Assert.True(fridge.IsUsable);
    }

    // The skills pop-up, as its prefab holds it, starts the skill tutorial, whose pop-up is not shipped: the step is
    // skipped, the tutorial ends and the pop-up queues run again.
    [Fact]
    public void TheSkillsPopUpsTutorialThatCantBeShownDoesNotBlockThePopUpQueues()
    {
        SkillsPopUp popUp = GameStart.PopUp<SkillsPopUp>();
        GameObject popUpObject = popUp.gameObject;
        popUp.closeButton = NGUITools.AddChild(popUpObject).AddComponent<UIButton>();
        popUp.closeButton.gameObject.AddComponent<UIPlayTween>();
        popUpObject.SetActive(true);

        EngineLoop.RunFrames(5);

        Assert.True(TutorialManager.Instance.GetTutorial(TutorialType.SkillTutorial).tutorialDone);
        Assert.False(PopUpManager.Instance.BlockPopUpQueues);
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
