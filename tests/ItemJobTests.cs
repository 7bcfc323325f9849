using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.calnero.managers.rewardManager;
using com.calnero.requirements;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using Xunit;

// The item jobs (decorations and floor tiles, DIY, rewards and levels, the style shop, storage), tried after the game has booted as the player does.
public class ItemJobTests
{
    private static void GiveCoins(int amount)
    {
        // The id after the reward is the same one every reward commit here passes.
        Assert.True(RewardManager.Instance.CommitReward(new RewardData((int)RewardType.Coin, 0, amount), 1408000));
    }

    // The sell pop-up as PopUpManager.CreatePopUp would open its prefab (not shipped), on the interface's root.
    private static SellQuantityController SellQuantityPopUp()
    {
        GameStart.UiRoot();
        SellQuantityPopUp popUp = GameStart.PopUp<SellQuantityPopUp>();
        GameObject popUpObject = popUp.gameObject;
        // A source is required by the pop-up's data.
        popUp.popUpData = new PopUpDataBase { Source = "Decoration" };
        popUp.closeButton = Widget<UIButton>(popUpObject, "Close");
        popUp.closeButton.gameObject.AddComponent<UIPlayTween>();
        SellQuantityController controller = popUpObject.AddComponent<SellQuantityController>();
        controller.minusButton = Widget<UIButton>(popUpObject, "Minus");
        controller.plusButton = Widget<UIButton>(popUpObject, "Plus");
        controller.priceLabel = Widget<UILabel>(popUpObject, "Price");
        controller.quantityLabel = Widget<UILabel>(popUpObject, "Quantity");
        controller.toSellItemNameLabel = Widget<UILabel>(popUpObject, "Name");
        controller.currencyImage = Widget<UISprite>(popUpObject, "Currency");
        controller.toSellImage = Widget<UISprite>(popUpObject, "Image");
        // Activated after every field is set, so the controller starts with all of them.
        popUpObject.SetActive(true);
        return controller;
    }

    private static T Widget<T>(GameObject parent, string name) where T : Component
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child.AddComponent<T>();
    }

    // The rows of these decorations (of one room) that the shop lists once their room is chosen in the decoration panel.
    internal static List<DecorationButtonUI> ShopButtons(params int[] decorationIds)
    {
        // The room comes from the first id's RoomName filter. Every id must belong to that room,
        // because List.Find gives null for a row that isn't listed.
        string room = StorageManager.Instance.decorItemCollection.GetDecorationDetailsById(decorationIds[0]).Filters.Find(f => f.Type == FilterType.RoomName).Value;
        List<DecorationButtonUI> rows = GameStart.ShopRows(room);
        // Rows are returned in the order of the ids given.
        return decorationIds.Select(id => rows.Find(r => r.itemBase.ItemInfo.Id == id)).ToList();
    }

    // The house's decoration mode ribbon, as 3DRoom holds it; the player enters decoration mode.
    internal static DecorationModeRibbonUI DecorationMode()
    {
        DecorationModeRibbonUI ribbon = new GameObject("DecorationModeRibbon", typeof(TweenPosition)).AddComponent<DecorationModeRibbonUI>();
        // The ribbon exists before the state turns to Decoration.
        GameManager.Instance.ChangeGameState(GameStateKeys.Decoration);
        return ribbon;
    }

    // The player presses a decoration's button and drags it out to the right, into the room.
    internal static DecorationItemController DragIntoRoom(DecorationButtonUI button)
    {
        button.ShowArrow();
        // The pointer at the screen's right edge makes the drag go out to the right, into the
        // room.
        Input.mousePosition = new Vector3(Screen.width, 0f, 0f);
        button.GenericDecorationMenuItemClicked();
        // A dragged decoration stays unbought until the save. It is found in HouseManager's
        // unbought list.
        Assert.True(EngineLoop.RunUntil(() => HouseManager.Instance.unboughtDecorationItems.Exists(d => d.decorationId == button.itemBase.ItemInfo.Id), 60));
        EngineLoop.RunFrames(2);
        return HouseManager.Instance.unboughtDecorationItems.Find(d => d.decorationId == button.itemBase.ItemInfo.Id);
    }

    [Fact]
    public void APlantAndASofaDraggedFromTheirRoomsShopRowsAreBoughtABedIsRefusedAndAfterARestartALongPressOnOneBringsUpItsDragMenu()
    {
        string folder = GameStart.NewDataFolder();
        GameStart.Boot(folder);
        // 350 coins cover the plant and the sofa (300 in all) but not the bed afterwards: 50 are
        // left.
        GiveCoins(350);
        // the town map's Bedroom button brings the player home with the decoration panel open on the Bedroom's
        // category; the room list's rows log no missing sprite
        new GameObject("BedroomButton").AddComponent<GoTo3DRoomWithFocusRoomCategory>().toFocusCategory = "Bedroom";
        // Two frames let the button's scene change and focus request run.
        EngineLoop.RunFrames(2);
        RoomController room = GameStart.HouseScene();
        new GameObject("MainUI").AddComponent<MainUI>();
        GameStart.NoMissingSprite(GameStart.DecorationPanel);
        EngineLoop.RunFrames(5);
        // The focus request opens the panel in decoration mode.
        Assert.Equal(GameStateKeys.Decoration, GameManager.Instance.GameState);
        Assert.Equal("Bedroom", GameStart.DecorationPanel().GetComponentInChildren<DecorationTabLoader>().roomName);
        Assert.True(EngineLoop.RunUntil(() => room.IsReady, 600));
        int homeValue = ScoreManager.Instance.GetHomeValue();
        // the fridge asks for level 2
        DecorationButtonUI fridge = ShopButtons(4002)[0];
        // At level 1 the fridge row is locked and shows the level it needs.
        Assert.Equal((int)DecorationButtonState.Lock, fridge.currentState);
        Assert.True(fridge.FindChildWithName("Lock").transform.Find("Level").gameObject.activeSelf);

        DecorationModeRibbonUI ribbon = DecorationMode();
        List<DecorationItemController> placed = new[] { 4003, 4005 }.Select(id => DragIntoRoom(ShopButtons(id)[0])).ToList();
        // A single save buys both dragged decorations.
        ribbon.SaveDecorationModeButtonClicked();

        Assert.Equal(50, InventoryManager.Instance.Coin);
        Assert.All(placed, d => Assert.False(d.isTrialDecoration));
        Assert.Equal(1, HouseManager.Instance.GetItemQuantity("decor_sofa_small"));
        // The 300 coins spent are added to the home value.
        Assert.Equal(homeValue + 300, ScoreManager.Instance.GetHomeValue());
        Assert.True(LevelManager.Instance.Experience > 0);

        // a bed the player can't afford stays unbought
        GameManager.Instance.ChangeGameState(GameStateKeys.Decoration);
        DragIntoRoom(ShopButtons(4001)[0]);
        ribbon.SaveDecorationModeButtonClicked();
        // A refused save stays in decoration mode and takes no coins.
        Assert.Equal(GameStateKeys.Decoration, GameManager.Instance.GameState);
        Assert.Equal(50, InventoryManager.Instance.Coin);
        Assert.Equal(0, HouseManager.Instance.GetItemQuantity("decor_bed_single"));
        // Cancelling removes the unbought bed.
        ribbon.CancelDecorationModeButtonClicked();
        // The frames let the cancel settle before Quit saves.
        EngineLoop.RunFrames(3);
        EngineLoop.Quit();

        // the room is rebuilt with both, and its next save keeps them
        GameStart.Boot(folder);
        room = GameStart.EnterHouse();
        Assert.True(EngineLoop.RunUntil(() => room.IsReady, 600));
        // Exactly two: the cancelled bed was never saved.
        Assert.True(EngineLoop.RunUntil(() => room.GetComponentsInChildren<DecorationItemController>().Length == 2, 300));
        // a long press on one brings up its drag menu, filling its progress bar
        DecorationItemController sofa = room.GetComponentsInChildren<DecorationItemController>().First(d => d.decorationId == 4005);
        // A long press: Began, then Stationary, with ten frames each, fills the drag menu's bar to
        // 1.
        sofa.TouchDetected(new Touch { phase = TouchPhase.Began });
        EngineLoop.RunFrames(10);
        sofa.TouchDetected(new Touch { phase = TouchPhase.Stationary });
        EngineLoop.RunFrames(10);
        Assert.Equal(1f, Assert.Single(Object.FindObjectsOfType<DecorationDragMenuUI>()).progressBar.value);
        // The touch is ended before the save.
        sofa.TouchDetected(new Touch { phase = TouchPhase.Canceled });
        HouseManager.Instance.SaveRoom(true);
        EngineLoop.RunFrames(3);
        EngineLoop.Quit();
        GameStart.Boot(folder);
        // Read from the saved room data after a third boot. Sorted, so the order of the save does
        // not matter.
        Assert.Equal(new[] { "decor_plant_pot", "decor_sofa_small" }, DataManager.Instance.GetFluxData<FluxRoomData>(room.roomName).Decors.Values.Select(d => d.Name).OrderBy(n => n));
    }

    // The bed used until it breaks (each use wears it), then the repair pop-up, as its prefab holds it, opened on it and
    // its fix button pressed.
    [Fact]
    public void ABrokenDecorationIsRepairedFromItsPopUpForItsEnergy()
    {
        GameStart.Boot(GameStart.NewDataFolder());
        GameStart.EnterHouse();
        NeedItemController bed = GameStart.PlaceDecoration<NeedItemController>(4001);
        DecorationDurability durability = bed.GetComponent<DecorationDurability>();
        // Each use wears the bed down until it breaks.
        while (!durability.IsBroken())
        {
            bed.DecreaseDurability();
        }
        // Read after breaking and before the repair, so only the repair's cost shows.
        int energy = ScoreManager.Instance.GetScoreDetails(ScoreType.Energy).CurrentValue;

        RepairPopUp popUp = GameStart.PopUp<RepairPopUp>();
        GameObject popUpObject = popUp.gameObject;
        popUp.closeButton = NGUITools.AddChild(popUpObject).AddComponent<UIButton>();
        popUp.closeButton.gameObject.AddComponent<UIPlayTween>();
        popUp.upArrow = NGUITools.AddChild(popUpObject).AddComponent<UISprite>();
        popUp.downArrow = NGUITools.AddChild(popUpObject).AddComponent<UISprite>();
        popUp.energyCostLabel = NGUITools.AddChild(popUpObject).AddComponent<UILabel>();
        popUp.fixButton = NGUITools.AddChild(popUpObject).AddComponent<UIButton>();
        // The data is set before activation, so the pop-up opens on the bed.
        popUp.popUpData = new RepairPopUp.PopUpData { TargetGameObject = bed.gameObject };
        popUpObject.SetActive(true);
        EngineLoop.RunFrame();

        popUp.FixButtonClicked();

        // The repair costs the RepairEnergyCost game setting in energy.
        Assert.Equal(energy - GameManager.Instance.GetGameSettingInt("RepairEnergyCost"), ScoreManager.Instance.GetScoreDetails(ScoreType.Energy).CurrentValue);
        // The repair restores full durability.
        Assert.Equal(durability.maxDurability, durability.currentDurability);
    }

    [Fact]
    public void CoinsAndExperienceCommittedAsARewardListRaiseTheBalanceAndTheLevelWhichUnlocksALevelTwoRequirement()
    {
        GameStart.Boot(GameStart.NewDataFolder());
        var levelTwo = new Requirement(RequirementType.Level, 0, 2);
        Assert.Equal(1, LevelManager.Instance.Level);
        Assert.False(levelTwo.CheckRequirement());

        RewardManager.Instance.CommitRewards(new List<RewardData>
        {
            new RewardData((int)RewardType.Coin, 0, 250),
            new RewardData((int)RewardType.Experience, 0, 120)
        }, 1408000, 1);

        Assert.Equal(2, LevelManager.Instance.Level);
        Assert.Equal(120, LevelManager.Instance.Experience);
        // The reward list entry at 100 percent is the one paid on reaching the level.
        int levelTwoCoins = LevelManager.Instance.GetLevelInfo(2).LevelRewardList.Find(r => r.Percentage == 100).Rewards.Find(r => r.Type == (int)RewardType.Coin).Value;
        Assert.Equal(250 + levelTwoCoins, InventoryManager.Instance.Coin);
        Assert.True(levelTwo.CheckRequirement());
        Assert.False(new Requirement(RequirementType.Level, 0, 3).CheckRequirement());

        // the level-up pop-up lists the items level 2 unlocks
        UnlockedItemUI[] items = GameStart.NoMissingSprite(() => OpenLevelCompletePopUp(2, false)).ItemLoader.GetComponentsInChildren<UnlockedItemUI>();
        // The items are named by type and id, in the order the pop-up lists them.
        Assert.Equal(new[] { "Decoration_4002", "Dress_2001", "BodyPart_1003" }, items.Select(item => item.name));
    }

    // The level-up pop-up's buy of an unlocked decoration (the fridge, at level 2) takes the player home to the decoration
    // shop on the fridge's category, with the arrow pointing at its row; the buy of an unlocked dress (the sneakers, at
    // level 3) opens the style shop on their tab with the frame around their row. A locked item's buy, in the mid-level
    // pop-up, is refused.
    [Fact]
    public void AnUnlockedItemsBuyInTheLevelUpPopUpShowsItsRowInItsShopAndALockedOnesIsRefused()
    {
        GameStart.Boot(GameStart.NewDataFolder());
        // Exactly level 2's experience.
        LevelManager.Instance.AddExperience(LevelManager.Instance.GetLevelInfo(2).Experience, 1408000);
        LevelCompletePopUp midLevel = OpenLevelCompletePopUp(2, true);
        // The buy comes from the mid-level pop-up. It is refused, so the pop-up stays and the
        // start scene stays active.
        midLevel.ItemLoader.GetComponentsInChildren<UnlockedItemUI>()[0].buyButton.SendMessage("OnClick");
        EngineLoop.RunFrames(3);
        Assert.True(midLevel != null);
        Assert.True(GameManager.IsActiveScene("StyleShop_FirstTime"));
        // The pop-up stayed, so it is removed by hand.
        Object.Destroy(midLevel.gameObject);

        OpenLevelCompletePopUp(2, false).ItemLoader.GetComponentsInChildren<UnlockedItemUI>()[0].buyButton.SendMessage("OnClick");
        Assert.True(EngineLoop.RunUntil(() => GameManager.IsActiveScene("3DRoom"), 10));
        // The scene's objects are built once the scene change has happened.
        GameStart.HouseScene();
        new GameObject("MainUI").AddComponent<MainUI>();
        DecorationPanelController panel = null;
        GameStart.NoMissingSprite(() =>
        {
            panel = GameStart.DecorationPanel();
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<PointTowardsUIAnimated>() != null, 60));
        });
        // Only the fridge's category loader is listed.
        Assert.Equal("DecorationShopPanel_Fridge", panel.GetComponentsInChildren<DecorationMenuLoader>().Single().name);
        Assert.Equal("MenuItemDecoration_4002", Target(Object.FindObjectOfType<PointTowardsUIAnimated>()).name);

        LevelManager.Instance.AddExperience(LevelManager.Instance.GetLevelInfo(3).Experience, 1408000);
        // The sneakers unlock at level 3.
        OpenLevelCompletePopUp(3, false).ItemLoader.GetComponentsInChildren<UnlockedItemUI>().First(item => item.name == "Dress_2004").buyButton.SendMessage("OnClick");
        Assert.True(EngineLoop.RunUntil(() => GameManager.IsActiveScene("StyleShop"), 10));
        GameStart.NoMissingSprite(() =>
        {
            StyleShopScreen();
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<PointTowardsUIBasic>() != null, 60));
        });
        Transform sneakers = Target(Object.FindObjectOfType<PointTowardsUIBasic>());
        Assert.Equal("MenuItemDress_2004", sneakers.name);
        // Active in the hierarchy, so their tab is the open one.
        Assert.True(sneakers.gameObject.activeInHierarchy);
    }

    private static Transform Target(PointTowardsUIBase pointer)
    {
        // Reads the pointer's private "target" field. If it is renamed, GetField returns null and
        // this throws.
        return (Transform)typeof(PointTowardsUIBase).GetField("target", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(pointer);
    }

    // The style shop's screen as its scene holds it: the shop's tab over its screen, the focus on a shop item and the check
    // of the focus asked by the scene's parameters.
    private static void StyleShopScreen()
    {
        GameStart.StyleShopScene();
        GameStart.UiRoot();
        var screen = new GameObject("StyleShopUI", typeof(TabController));
        screen.SetActive(false);
        // The loader sits under its own screen object, and that screen is moved under StyleShopUI
        // as its first child. GetChild(0) below depends on this order.
        GameStart.DressUpScreen<DressUpTabLoader>().transform.parent.parent = screen.transform;
        TabButton shopTab = Widget<TabButton>(screen, "ShopTab");
        shopTab.tabPanel = screen.transform.GetChild(0).gameObject;
        shopTab.selectedButton = Widget<UIWidget>(shopTab.gameObject, "Selected").gameObject;
        shopTab.unselectedButton = Widget<UIButton>(shopTab.gameObject, "UnSelected").gameObject;
        // shopTabButton is a private field of the base class, so it is set by reflection on the
        // added component.
        typeof(StyleShopPanelFocusBase).GetField("shopTabButton", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(screen.AddComponent<StyleShopMarketPanelFocusControl>(), shopTab);
        screen.AddComponent<CheckStyleShopFocusSceneParameter>();
        // Activated last, so the focus control and the parameter check start with the tab set.
        screen.SetActive(true);
    }

    [Fact]
    public void ADecorationRewardIsStoredAndReadBackWhenThePlayerRunsAgainThenSoldOrPlacedFromItsStorageButton()
    {
        string folder = GameStart.NewDataFolder();
        GameStart.Boot(folder);
        // The tiled items are loaded with the boot.
        Assert.NotEmpty(StorageManager.Instance.tiledItemCollection.TiledItemList);
        Assert.Null(StorageManager.Instance.FindInStorageWithId(4003));

        // A decoration reward goes to storage, not to the room.
        Assert.True(RewardManager.Instance.CommitReward(new RewardData((int)RewardType.Decoration, 4003, 1), 1408000));
        Assert.NotNull(StorageManager.Instance.FindInStorageWithId(4003));
        // Quit saves. The next boot on the same folder reads the stored plant back.
        EngineLoop.Quit();

        GameStart.Boot(folder);
        StorageElement stored = StorageManager.Instance.FindInStorageWithId(4003);
        Assert.Equal("decor_plant_pot", stored.Item.ItemInfo.Name);

        // sold from its row of the house's storage panel: 50 coins, half its price
        RoomController room = GameStart.EnterHouse();
        int coins = InventoryManager.Instance.Coin;
        StorageButtonUI button = GameStart.StorageRow(4003);
        Assert.Equal("1", button.quantityLabel.text);
        // The sell click comes first, and the pop-up is then prepared for this row.
        button.SellButtonClicked();
        SellQuantityController sale = SellQuantityPopUp();
        button.PrepareSellPopUp(sale.gameObject);
        EngineLoop.RunFrames(2);
        // Quantity is shown as chosen/owned.
        Assert.Equal("1/1", sale.quantityLabel.text);
        sale.sellCurrentQuantity();
        Assert.Null(StorageManager.Instance.FindInStorageWithId(4003));
        Assert.Equal(coins + 50, InventoryManager.Instance.Coin);

        // a stored bed placed in the house from its row stands in the room and is no longer stored
        Assert.NotNull(GameStart.PlaceDecoration<NeedItemController>(4001));
        Assert.Null(StorageManager.Instance.FindInStorageWithId(4001));
        Assert.Contains(DataManager.Instance.GetFluxData<FluxRoomData>(room.roomName).Decors.Values, d => d.Name == "decor_bed_single");
    }

    [Fact]
    public void ExperienceThatSkipsALevelPaysOnlyTheReachedLevelsRewardAndNegativeExperienceIsIgnored()
    {
        GameStart.Boot(GameStart.NewDataFolder());
        int levelThreeCoins = LevelManager.Instance.GetLevelInfo(3).LevelRewardList.Find(r => r.Percentage == 100).Rewards.Find(r => r.Type == (int)RewardType.Coin).Value;

        // 10 more than level 3 needs: level 2 is skipped.
        LevelManager.Instance.AddExperience(LevelManager.Instance.GetLevelInfo(3).Experience + 10, 1408000);
        Assert.Equal(3, LevelManager.Instance.Level);
        // The coins equal level 3's reward alone, so level 2's reward was not paid.
        Assert.Equal(levelThreeCoins, InventoryManager.Instance.Coin);

        int experience = LevelManager.Instance.Experience;
        // Negative experience changes neither experience nor level.
        LevelManager.Instance.AddExperience(-50, 1408000);
        Assert.Equal(experience, LevelManager.Instance.Experience);
        Assert.Equal(3, LevelManager.Instance.Level);
    }

    // A loader of LevelCompletePopUp as the prefab holds it: its grid in a scroll view.
    private static LevelCompleteLoader LevelCompleteLoader(GameObject popUp)
    {
        LevelCompleteLoader loader = Widget<LevelCompleteLoader>(popUp, "Loader");
        // The loader's grid sits in a scroll view on its own panel.
        GameObject scrollView = Widget<UIPanel>(loader.gameObject, "ScrollView").gameObject;
        scrollView.AddComponent<UIScrollView>();
        Widget<UIGrid>(scrollView, "Grid");
        return loader;
    }

    // "LevelCompletePopUp" (or "MidLevelPopUp", with isMidLevel) as its prefab holds it, on the interface's root, opened.
    private static LevelCompletePopUp OpenLevelCompletePopUp(int reachedLevel, bool isMidLevel)
    {
        GameStart.UiRoot();
        LevelCompletePopUp popUp = GameStart.PopUp<LevelCompletePopUp>();
        popUp.isMidLevel = isMidLevel;
        popUp.popUpData = new LevelCompletePopUp.PopUpData { ReachedLevel = reachedLevel };
        popUp.awesomeButton = Widget<UIButton>(popUp.gameObject, "Awesome");
        popUp.shareCheckBox = Widget<UIToggle>(popUp.gameObject, "Share");
        // One label each, in arrays because the pop-up takes a list.
        popUp.LevelLabels = new[] { Widget<UILabel>(popUp.gameObject, "Level") };
        popUp.NextLevelLabels = new[] { Widget<UILabel>(popUp.gameObject, "NextLevel") };
        popUp.ItemLoader = LevelCompleteLoader(popUp.gameObject);
        popUp.RewardLoader = LevelCompleteLoader(popUp.gameObject);
        popUp.gameObject.SetActive(true);
        // Thirty frames let the pop-up fill its item and reward lists.
        EngineLoop.RunFrames(30);
        return popUp;
    }

    // Half of level 1's experience: the mid-level reward is paid as it is earned, and "MidLevelPopUp" (LevelCompletePopUp
    // with isMidLevel, as its prefab holds it) lists it as a row of its loader and submits it on Awesome without paying again.
    [Fact]
    public void HalfALevelsExperiencePaysTheMidLevelRewardOnceAndItsPopUpSubmitsIt()
    {
        GameStart.Boot(GameStart.NewDataFolder());
        // The reward list entry at 50 percent is level 1's mid-level reward.
        RewardData midLevelCoins = LevelManager.Instance.GetLevelInfo(1).LevelRewardList.Find(r => r.Percentage == 50).Rewards[0];

        // Half of level 2's experience is the midpoint of level 1.
        LevelManager.Instance.AddExperience(LevelManager.Instance.GetLevelInfo(2).Experience / 2, 1408000);
        Assert.Equal(1, LevelManager.Instance.Level);
        Assert.Equal(midLevelCoins.Value, InventoryManager.Instance.Coin);

        LevelCompletePopUp popUp = OpenLevelCompletePopUp(1, true);
        Assert.Equal("2", popUp.NextLevelLabels[0].text);
        // The same RewardData instance, not an equal one.
        Assert.Same(midLevelCoins, Assert.Single(popUp.RewardLoader.GetComponentsInChildren<RewardUI>()).rewardInfo);

        popUp.AwesomeButtonClicked();
        // Sixty frames let the closing run and destroy the pop-up.
        EngineLoop.RunFrames(60);

        Assert.True(popUp == null);
        Assert.Equal(midLevelCoins.Value, InventoryManager.Instance.Coin);
        // Already submitted, so submitting again is refused and nothing more is paid.
        Assert.False(RewardManager.Instance.SubmitReward(midLevelCoins));
    }

    [Fact]
    public void AValidatedRewardOfADecorationNotInTheCatalogIsRefusedAndNothingIsStored()
    {
        GameStart.Boot(GameStart.NewDataFolder());
        int stored = StorageManager.Instance.storage.StorageElements.Count;

        // With validation on, an id missing from the catalog is refused. A quantity of 2 adds two
        // storage elements.
        Assert.False(RewardManager.Instance.CommitReward(new RewardData((int)RewardType.Decoration, 4999, 1), 1408000, 0, true));
        Assert.True(RewardManager.Instance.CommitReward(new RewardData((int)RewardType.Decoration, 4003, 2), 1408000, 0, true));

        Assert.Equal(stored + 2, StorageManager.Instance.storage.StorageElements.Count);
        Assert.Null(StorageManager.Instance.FindInStorageWithId(4999));
    }

    [Fact]
    public void TheFloorTileRoomListsTheTilesAndOneChosenThereIsBoughtWithItsEditMenusOkAndReplacesTheRoomsFloor()
    {
        string folder = GameStart.NewDataFolder();
        GameStart.Boot(folder);
        GiveCoins(100);
        // what StorageManager.CreateDecoration and BackgroundGenerator.Regenerate load
        Assert.Equal("mat_decor_sofa_small", StorageManager.Instance.decorItemCollection.GetDecorationDetailsById(4005).ItemInfo.ModelInfo.GetMaterialInfo(0).AssetName);

        // the room's floor, then the tile chosen from its row (DecorationButtonUI.CreateTiledItem) and its edit menu's OK
        RoomController room = GameStart.EnterHouse();
        Assert.True(EngineLoop.RunUntil(() => room.IsReady, 600));
        BackgroundGenerator floor = GameObject.FindGameObjectWithTag("Floor").GetComponent<BackgroundGenerator>();
        // The room starts on floor 5003.
        Assert.Equal(5003, floor.tiledItem.ItemInfo.Id);
        List<DecorationButtonUI> floors = GameStart.ShopRows("Floor Tile");
        // Rows in the order listed: 5004 first, then the current 5003.
        Assert.Equal(new[] { 5004, 5003 }, floors.ConvertAll(f => f.itemBase.ItemInfo.Id));
        GameManager.Instance.ChangeGameState(GameStateKeys.Decoration);
        floors[0].TiledMenuItemClicked();
        // The chosen tile is first shown as a trial.
        Assert.True(EngineLoop.RunUntil(floor.IsInitialized, 50));
        Assert.True(floor.isTrial);
        TiledItemUI editMenu = Object.FindObjectOfType<TiledItemUI>();
        // One frame lets the edit menu start before OK runs.
        EngineLoop.RunFrame();
        // EventDelegate.Execute runs the OK button's onClick list as a click would.
        EventDelegate.Execute(editMenu.okButton.onClick);

        // 100 coins down to 50: the tile costs 50.
        Assert.Equal(50, InventoryManager.Instance.Coin);
        Assert.False(floor.isTrial);
        // The replaced floor goes to storage.
        Assert.NotNull(StorageManager.Instance.FindInStorageWithId(5003));
        EngineLoop.RunFrames(3);
        EngineLoop.Quit();
        GameStart.Boot(folder);
        Assert.NotNull(StorageManager.Instance.FindInStorageWithId(5003));
        Assert.Equal(5004, DataManager.Instance.GetFluxData<FluxRoomData>(room.roomName).FloorTileId);
    }

    // A card of DoItYourselfInformationPopUp as its item card prefab holds it, for each material and for the result.
    private static DIYItemCardController DiyCard()
    {
        DIYItemCardController card = new GameObject("ItemCard", typeof(UISprite)).AddComponent<DIYItemCardController>();
        card.itemImage = Widget<UISprite>(card.gameObject, "Image");
        card.itemQuantityRoot = Widget<UILabel>(card.gameObject, "Quantity").gameObject;
        card.completeViaGemRoot = Widget<UILabel>(card.gameObject, "CompleteViaGem").gameObject;
        card.completeViaRequirmentRoot = Widget<UIButton>(card.gameObject, "CompleteViaRequirement").gameObject;
        card.requestFromFriendRoot = Widget<UIButton>(card.gameObject, "RequestFromFriend").gameObject;
        card.shineBehindItem = Widget<UISprite>(card.gameObject, "Shine").gameObject;
        // Both completion roots start hidden, and Initialize chooses which one shows.
        card.completeViaGemRoot.AddComponent<UIButton>();
        card.completeViaGemRoot.SetActive(false);
        card.completeViaRequirmentRoot.SetActive(false);
        return card;
    }

    // DoItYourselfInformationPopUp as its prefab holds it, opened on a DIY decoration of the room (tapped in the house):
    // its bubble and arrow following the decoration, the plus and equal signs, the info label and the item card template.
    private static DoItYourselfInformationPopUp DiyPopUp(DecorationItemController decoration)
    {
        DoItYourselfInformationPopUp popUp = GameStart.PopUp<DoItYourselfInformationPopUp>();
        GameObject popUpObject = popUp.gameObject;
        popUpObject.AddComponent<UIFollowTarget>();
        popUp.closeButton = Widget<UIButton>(popUpObject, "Close");
        popUp.closeButton.gameObject.AddComponent<UIPlayTween>();
        popUp.bubbleArrow = Widget<UIFollowTarget>(popUpObject, "Arrow").gameObject;
        popUp.bubbleBackground = Widget<UISprite>(popUpObject, "Bubble");
        popUp.plusImage = Widget<UISprite>(popUpObject, "Plus").gameObject;
        popUp.equalImage = Widget<UISprite>(popUpObject, "Equal").gameObject;
        popUp.infoLabel = Widget<LocalizedLabelUI>(popUpObject, "Info");
        popUp.mainScaleRoot = Widget<UIWidget>(popUpObject, "MainScaleRoot").gameObject;
        popUp.itemScaleRoot = Widget<UIWidget>(popUp.mainScaleRoot, "ItemScaleRoot").gameObject;
        popUp.itemCard = DiyCard().gameObject;
        // The card template is placed under the pop-up.
        popUp.itemCard.transform.parent = popUpObject.transform;
        popUp.popUpData = new DoItYourselfInformationPopUp.PopUpData { DecorController = decoration };
        popUpObject.SetActive(true);
        // One frame lets the pop-up build its cards.
        EngineLoop.RunFrame();
        return popUp;
    }

    [Fact]
    public void TheDiyWreathsCardsShowItsMaterialsAndItsPriceInCashUntilThePlayerHasThem()
    {
        GameStart.Boot(GameStart.NewDataFolder());
        Decoration wreath = StorageManager.Instance.decorItemCollection.GetDecorationDetailsById(4006);
        // One of the two 6003 the wreath needs.
        CollectibleItemManager.Instance.AddPlayerItemQuantityBy(6003, 1, 0);

        var labels = wreath.DoItYourselfRequirementCollectibleItemIds.ConvertAll(m => DiyCard().Initialize(m.ItemId, DIYItemCardController.DiyItemType.CollectibleItem, true, m.Quantity).itemQuantityRoot.GetComponent<UILabel>().text);
        DIYItemCardController result = DiyCard().Initialize(4006, DIYItemCardController.DiyItemType.Decoration, false, 1);

        // Each label reads owned/needed: one of two 6003, none of one 6004.
        Assert.Equal(new List<string> { "1/2", "0/1" }, labels);
        // While materials are missing, the result card shows its price to finish it at once.
        Assert.Equal("2", result.completeViaGemRoot.GetComponent<UILabel>().text);
        CollectibleItemManager.Instance.AddPlayerItemQuantityBy(6003, 1, 0);
        CollectibleItemManager.Instance.AddPlayerItemQuantityBy(6004, 1, 0);
        // With every material owned, the requirement button shows.
        Assert.True(DiyCard().Initialize(4006, DIYItemCardController.DiyItemType.Decoration, false, 1).completeViaRequirmentRoot.activeSelf);
    }

    // The wreath bought from the shop's tab stands as a box; once the player has its materials, its pop-up finishes it.
    [Fact]
    public void TheDiyWreathFinishedFromItsPopUpStandsFinishedWithItsMaterialsSpentAlsoAfterARestart()
    {
        string folder = GameStart.NewDataFolder();
        GameStart.Boot(folder);
        // 120 coins down to 0: the wreath costs 120.
        GiveCoins(120);
        // Exactly the materials it needs, so both are at 0 once it is finished.
        CollectibleItemManager.Instance.AddPlayerItemQuantityBy(6003, 2, 0);
        CollectibleItemManager.Instance.AddPlayerItemQuantityBy(6004, 1, 0);
        RoomController room = GameStart.EnterHouse();
        Assert.True(EngineLoop.RunUntil(() => room.IsReady, 600));
        DecorationModeRibbonUI ribbon = DecorationMode();
        DecorationItemController box = DragIntoRoom(ShopButtons(4006)[0]);
        ribbon.SaveDecorationModeButtonClicked();
        Assert.Equal(0, InventoryManager.Instance.Coin);
        // the box is made (DecorationDIY's last step removes it)
        Assert.True(EngineLoop.RunUntil(() => box.GetComponent<DecorationDIY>() == null, 60));

        DoItYourselfInformationPopUp popUp = DiyPopUp(box);
        Assert.Equal("2/2", popUp.itemScaleRoot.GetComponentsInChildren<DIYItemCardController>()[0].itemQuantityRoot.GetComponent<UILabel>().text);
        popUp.CompleteViaRequirmentsButtonClicked();
        // The box is replaced by the finished wreath.
        Assert.True(EngineLoop.RunUntil(() => box == null, 300));

        DecorationItemController wreath = Assert.Single(room.GetComponentsInChildren<DecorationItemController>(), d => d.decorationId == 4006);
        Assert.True(wreath.isDIYComplete);
        Assert.Equal(0, CollectibleItemManager.Instance.GetPlayerItemQuantity(6003));
        Assert.Equal(0, CollectibleItemManager.Instance.GetPlayerItemQuantity(6004));
        EngineLoop.RunFrames(3);
        EngineLoop.Quit();

        GameStart.Boot(folder);
        room = GameStart.EnterHouse();
        Assert.True(EngineLoop.RunUntil(() => room.GetComponentsInChildren<DecorationItemController>().Any(d => d.decorationId == 4006 && d.isDIYComplete), 300));
        Assert.Equal(0, CollectibleItemManager.Instance.GetPlayerItemQuantity(6003));
    }

    // The style shop lists its tabs and their rows: the casual costume (a body and a leg part) is tried and bought from
    // its row and worn, also after a restart, and the wardrobe then lists it; the long hair (120 coins) is refused for want of coins.
    [Fact]
    public void TheStyleShopsCostumeBoughtFromItsRowIsWornAndInTheWardrobeAndALongHairWithoutTheCoinsIsRefused()
    {
        string folder = GameStart.NewDataFolder();
        GameStart.Boot(folder);
        // The costume costs exactly the 10 cash given.
        InventoryManager.Instance.IncreaseInventoryItem(CurrencyTypes.Cash, 10, 0);
        GameStart.StyleShopScene();
        GameStart.UiRoot();
        DressUpTabLoader shop = GameStart.DressUpScreen<DressUpTabLoader>();
        Assert.Contains(shop.tabsGrid.GetComponentsInChildren<DressUpTabButtonUI>(true), t => t.category == "Costume");
        // only the open tab reads as selected
        System.Action<GameObject> openTabSelected = tabs => Assert.True(Assert.Single(tabs.GetComponentsInChildren<TabButton>(true), t => t.IsTabButtonSelected).tabPanel.activeSelf);
        openTabSelected(shop.tabsGrid);
        DressUpButtonUI casual = GameStart.NoMissingSprite(() => GameStart.TabRows<DressUpButtonUI>(shop, "DressUpTab_Costume")).Find(r => r.itemBase.ItemInfo.Id == 3002);
        // The set may hold other parts. Only its body and leg dresses are checked.
        List<int> parts = ((CustomizableItemSet)casual.itemBase).ItemList.FindAll(id => WardrobeManager.Instance.allItemDictById[id] is Dress dress && (dress.IsTypeOf(DressType.Body) || dress.IsTypeOf(DressType.Leg)));
        Assert.NotEmpty(parts);
        // The costume is tried on before it is bought.
        casual.DressUpItemSelected();
        EngineLoop.RunFrames(20);
        casual.BuyButtonClicked();
        Assert.Equal(0, InventoryManager.Instance.GetCurrentCurrency(CurrencyTypes.Cash));
        System.Action assertWorn = () => Assert.All(parts, id => Assert.Contains(CharacterManager.Instance.charConfigController.GetActiveItemList(), w => w.ItemInfo.Id == id));
        assertWorn();

        int coins = InventoryManager.Instance.Coin;
        DressUpButtonUI hair = GameStart.TabRows<DressUpButtonUI>(shop, "DressUpTab_Hair").Find(r => r.itemBase.ItemInfo.Id == 1003);
        hair.BuyButtonClicked();
        // The hair is not added to the wardrobe, and no coins are taken.
        Assert.Null(WardrobeManager.Instance.FindInWardrobeWithId(1003));
        Assert.Equal(coins, InventoryManager.Instance.Coin);

        WardrobeTabLoader wardrobe = GameStart.DressUpScreen<WardrobeTabLoader>();
        openTabSelected(wardrobe.tabsGrid);
        Assert.Contains(GameStart.TabRows<WardrobeButtonUI>(wardrobe, "WardrobeTab_Costume"), r => r.itemBase.ItemInfo.Id == 3002);
        // leaving the shop (StyleShopMainUI.BackToMapButtonClicked)
        CharacterManager.Instance.charConfigController.SyncCharacterWithWardrobe();
        EngineLoop.Quit();

        GameStart.Boot(folder);
        assertWorn();
    }

    // The style shop's colour rows (MultiColorMenuLoader) shown for the owned sneakers, worn with the casual costume: the
    // second colour is picked, then a restart: the colour is saved and the boot shows it.
    [Fact]
    public void AColourPickedFromTheSneakersColourRowsIsSavedAndShownAfterARestart()
    {
        string folder = GameStart.NewDataFolder();
        GameStart.Boot(folder);
        GameStart.StyleShopScene();
        GameStart.UiRoot();
        MultiColorMenuLoader colours = GameStart.DressUpScreen<WardrobeTabLoader>().transform.parent.GetComponentInChildren<MultiColorMenuLoader>();
        CustomizableItem sneakers = WardrobeManager.Instance.allItemDictById[2004];
        // Costume first, then sneakers: each is owned, then worn, with frames to show it.
        foreach (CustomizableItem item in new[] { WardrobeManager.Instance.allItemDictById[3002], sneakers })
        {
            WardrobeManager.Instance.AddWardrobeElement(item, 0, 0, true);
            WardrobeManager.Instance.SelectCustomizableItem(item);
            EngineLoop.RunFrames(20);
        }
        MultiColorButtonUI[] rows = colours.GetComponentsInChildren<MultiColorButtonUI>(true);
        // One row per colour of the sneakers.
        Assert.Equal(2, rows.Length);
        rows.First(r => r.multiColorDetail.Type == ColorType.Color2).ColorButtonClicked();
        EngineLoop.RunFrames(20);
        // the picked colour's row shows as selected
        Assert.Equal(new[] { 0, 1 }, rows.Select(r => r.currentState));
        // Saved by hand before Quit.
        WardrobeManager.Instance.SaveFluxData();
        EngineLoop.Quit();

        GameStart.Boot(folder);
        // Saved under the item's id as a string, with the colour's name.
        Assert.Equal("Color2", DataManager.Instance.GetFluxData<FluxCharacterPartsData>("CharacterParts").ActiveCustomizableItemDict["2004"]);
        CharacterPart worn = CharacterManager.Instance.charConfigController.charConfig.partList.Find(p => p.itemBase.ItemInfo.Id == 2004);
        Assert.Equal(ColorType.Color2, worn.selectedColor.Type);
    }

    // The screenshot scene: the scene parameters it reads and its camera with AutoScreenshotController.
    [Fact]
    public void AFootItemsScreenshotIsSaved()
    {
        GameStart.Boot(GameStart.NewDataFolder());
        // The parameters are set before the camera exists, so the screenshot controller reads them
        // when it starts.
        GameManager.Instance.AddSceneParameter("ScreenshotItemType", "Dress");
        GameManager.Instance.AddSceneParameter("FilterType", "Name");
        GameManager.Instance.AddSceneParameter("FilterValue", "foot_sneakers");
        // An object tagged Decorations must be there when the controller starts.
        new GameObject("Decorations").tag = "Decorations";
        new GameObject("Main Camera", typeof(Camera)).AddComponent<AutoScreenshotController>();

        // Saved under persistentDataPath in DressScreenshot. It may take up to 600 frames.
        string png = Path.Combine(Application.persistentDataPath, "DressScreenshot", "evlevo_dress_foot_sneakers.png");
        Assert.True(EngineLoop.RunUntil(() => File.Exists(png), 600));
    }
}
