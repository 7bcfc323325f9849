using System.Linq;
using System.Reflection;
using com.calnero.achievements;
using FluxCore;
using com.calnero.quests;
using com.calnero.tracer;
using UnityEngine;
using Xunit;

// The quest jobs as the player does them: the game boots, the player buys clothes in the style shop (the unbought-items
// pop-up's "buy all", which reports the purchases to the active tasks), and the quest and achievement count them.
public class QuestJobTests
{
    /// <summary>
    /// A field initializer runs for each test instance, so each test boots on a new data folder.
    /// </summary>
    private readonly string dataFolder = GameStart.NewDataFolder();

    private static ActiveQuest Quest(int id)
    {
        return QuestManager.Instance.GetActiveQuest(id);
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    private static void SetField(object target, string name, object value)
    {
        // Only private instance fields; GetField returns null for a wrong name, so a renamed field
        // fails here with a NullReferenceException.
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    // What the style shop scene holds (its camera and UI root), and the unbought-items pop-up as its prefab holds it,
    // opened on the items the player tried on; then the player presses "buy all".
    private static void BuyInStyleShop(params string[] itemNames)
    {
        // The tag is what Camera.main looks for.
        new GameObject("Main Camera").AddComponent<Camera>().gameObject.tag = "MainCamera";
        GameStart.UiRoot();
        var shop = new GameObject("StyleShopMainUI");
        // Added while inactive, so its Awake and Start do not run; the pop-up only needs the
        // reference.
        shop.SetActive(false);
        StyleShopMainUI shopUi = shop.AddComponent<StyleShopMainUI>();
        shopUi.charConfigController = CharacterManager.Instance.charConfigController;

        UnboughtItemsPopUp popUp = GameStart.PopUp<UnboughtItemsPopUp>();
        GameObject popUpObject = popUp.gameObject;
        popUp.unboughtItemsGrid = Child(popUpObject, "Grid").AddComponent<UIGrid>();
        GameObject template = Child(popUpObject, "Template");
        template.SetActive(false);
        SetField(template.AddComponent<UnboughtItemUIControl>(), "itemSprite", Child(template, "Sprite").AddComponent<UISprite>());
        SetField(popUp, "unboughtItemUITemplate", template);
        foreach (string price in new[] { "coinGameObject", "cashGameObject" })
        {
            GameObject priceObject = Child(popUpObject, price);
            Child(priceObject, "Label").AddComponent<UILabel>();
            SetField(popUp, price, priceObject);
        }
        SetField(popUp, "pricePositionTransformFirst", Child(popUpObject, "First").transform);
        SetField(popUp, "pricePositionTransformSecond", Child(popUpObject, "Second").transform);
        // The data must be set before activation, because the pop-up reads it when it becomes
        // active.
        popUp.popUpData = new UnboughtItemsPopUp.PopUpData
        {
            StyleShopUi = shopUi,
            UnboughtItems = itemNames.Select(name => WardrobeManager.Instance.allItemDictByName[name]).ToList()
        };
        popUpObject.SetActive(true);
        // One frame lets the pop-up build its rows before buy all is pressed.
        EngineLoop.RunFrame();

        popUp.BuyAllButtonClicked();
    }

    // The quest book as its prefab holds it (its close button, and the quest and achievement tabs' menus, each with its
    // grid and scroll view), opened: the rows its menus list.
    private static QuestBookPopUp OpenQuestBook()
    {
        QuestBookPopUp book = GameStart.PopUp<QuestBookPopUp>();
        book.closeButton = Child(book.gameObject, "Close").AddComponent<UIButton>();
        book.closeButton.gameObject.AddComponent<UIPlayTween>();
        book.popUpData = new QuestBookPopUp.PopUpData();
        foreach (GameObject menu in new[] { Child(book.gameObject, "Quests"), Child(book.gameObject, "Achievements") })
        {
            Child(menu, "Grid").AddComponent<UIGrid>();
            Child(menu, "ScrollView").AddComponent<UIScrollView>();
        }
        book.transform.Find("Quests").gameObject.AddComponent<QuestMenuLoader>();
        book.transform.Find("Achievements").gameObject.AddComponent<UIPanel>();
        book.transform.Find("Achievements").gameObject.AddComponent<AchievementMenuLoader>();
        book.gameObject.SetActive(true);
        // Two frames let both menus fill their grids.
        EngineLoop.RunFrames(2);
        return book;
    }

    // The achievement tab's row of the achievement, as the quest book lists it.
    private static AchievementButtonUI AchievementRow(int id)
    {
        // Inactive rows are included; Single fails if the achievement has no row or has more than
        // one.
        return OpenQuestBook().GetComponentsInChildren<AchievementButtonUI>(true).Single(row => row.RelatedAchievement.Id == id);
    }

    private static bool Owns(string itemName)
    {
        return WardrobeManager.Instance.FindInWardrobeWithId(WardrobeManager.Instance.allItemDictByName[itemName].ItemInfo.Id) != null;
    }

    [Fact]
    public void BuyingTwoItemsCompletesTheQuestAndItsRewardReachesTheInventory()
    {
        GameStart.Boot(dataFolder);
        InventoryManager.Instance.IncreaseInventoryItem(CurrencyTypes.Coin, 500, 0);
        // The quest is not accepted yet; the purchases themselves accept it.
        Assert.Equal(QuestStateType.NEW, Quest(1).QuestState);

        BuyInStyleShop("evlevo_customset_costume_summer", "evlevo_dress_hat_straw");

        Assert.True(Owns("evlevo_customset_costume_summer") && Owns("evlevo_dress_hat_straw"));
        Assert.True(QuestManager.Instance.questCollection.FindQuestById(1).isAccepted);
        Assert.True(Quest(1).IsEndedCompletely());
        // 500 - 300 - 150 paid, + 150 of the quest's reward
        Assert.Equal(200, InventoryManager.Instance.Coin);
        Assert.Equal(QuestStateType.NEW, Quest(2).QuestState);
    }

    [Fact]
    public void TheSamePurchaseCountsForTheAchievementAndItsRowClaimsIt()
    {
        GameStart.Boot(dataFolder);
        InventoryManager.Instance.IncreaseInventoryItem(CurrencyTypes.Coin, 500, 0);
        AchievementButtonUI fashion = AchievementRow(1);
        // The claim button is a private field, so it is read through reflection.
        var claimButton = (UIButton)typeof(AchievementButtonUI).GetField("_claimButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(fashion);
        // No claim is pending before any purchase.
        Assert.False(claimButton.gameObject.activeSelf);

        BuyInStyleShop("evlevo_dress_hat_straw");

        Assert.True(fashion.RelatedAchievement.HaveTaskToAccept());
        Assert.Equal(1, AchievementManager.Instance.GetUnclaimedRewardCount());
        Assert.True(claimButton.gameObject.activeSelf);
        int coins = InventoryManager.Instance.Coin;
        fashion.ClaimReward();
        // The claim pays 50 coins and leaves nothing unclaimed.
        Assert.Equal(coins + 50, InventoryManager.Instance.Coin);
        Assert.Equal(0, AchievementManager.Instance.GetUnclaimedRewardCount());
        Assert.False(claimButton.gameObject.activeSelf);

        // once the first dress-up has taken the player home, four more purchases finish its last task; claimed from its
        // row, the row stands completed
        EngineLoop.RunFrames(2);
        InventoryManager.Instance.IncreaseInventoryItem(CurrencyTypes.Cash, 15, 0);
        BuyInStyleShop("evlevo_bodypart_hair_short", "evlevo_bodypart_hair_long", "evlevo_dress_foot_sneakers", "evlevo_customset_costume_casual");
        fashion = GameStart.NoMissingSprite(() => AchievementRow(1));
        fashion.ClaimReward();
        Assert.Equal(AchievementState.COMPLETE, fashion.RelatedAchievement.state);
        Assert.Equal(1, fashion.currentState);
    }

    // A quest's pop-up as its prefab holds it (close and back buttons, title, description, the task and reward grids and
    // the quest giver's place, and the parts set), opened with its data.
    private static T OpenQuestPopUp<T>(PopUpDataBase data, System.Action<T> set = null) where T : PopUpBase
    {
        T popUp = GameStart.PopUp<T>();
        GameObject root = popUp.gameObject;
        var close = Child(root, "Close").AddComponent<UIButton>();
        close.gameObject.AddComponent<UIPlayTween>();
        var parts = new System.Collections.Generic.Dictionary<string, Component>
        {
            { "closeButton", close },
            { "backButton", Child(root, "Back").AddComponent<UIButton>() },
            { "questTitle", Child(root, "Title").AddComponent<LocalizedLabelUI>() },
            { "questDescription", Child(root, "Description").AddComponent<LocalizedLabelUI>() },
            { "tasksGrid", Child(root, "Tasks").AddComponent<UIGrid>() },
            { "rewardsGrid", Child(root, "Rewards").AddComponent<UITable>() },
            { "questGiverTarget", Child(root, "QuestGiver").transform }
        };
        foreach (var part in parts)
        {
            // GetField without flags finds only public fields; a private or misspelt part name
            // gives null and a NullReferenceException.
            typeof(T).GetField(part.Key).SetValue(popUp, part.Value);
        }
        // Extra parts are set before the data and the activation, so they exist when the pop-up
        // opens.
        set?.Invoke(popUp);
        popUp.popUpData = data;
        root.SetActive(true);
        EngineLoop.RunFrames(3);
        return popUp;
    }

    // The serial quest pop-up, with its timer, indicator and serial reward, opened on the quest.
    private static SerialQuestPopUp OpenSerialQuest(ActiveQuest quest)
    {
        return OpenQuestPopUp<SerialQuestPopUp>(new SerialQuestPopUp.PopUpData { ActiveQuestInfo = quest }, popUp =>
        {
            GameObject root = popUp.gameObject;
            popUp.serialQuestTimer = Child(root, "Timer").AddComponent<QuestTimerUI>();
            Child(popUp.serialQuestTimer.gameObject, "Label").AddComponent<UILabel>();
            popUp.indicatorSprite = Child(root, "Indicator").AddComponent<UISprite>();
            popUp.indicatorGrid = Child(popUp.indicatorSprite.gameObject, "Grid").AddComponent<UIGrid>();
            popUp.questIndicator = popUp.indicatorSprite.gameObject.AddComponent<UIProgressBar>();
            popUp.serialQuestReward = Child(root, "SerialReward");
            popUp.serialQuestReward.AddComponent<QuestBookRewardUI>();
        });
    }

    // A quest's pop-up lists a row for each of its tasks and rewards.
    private static void AssertListsTasksAndRewards(int questId, UIGrid tasks, UITable rewards)
    {
        // Assert.Equal compares in order, so the rows must follow the quest's task order.
        Assert.Equal(Quest(questId).ActiveTaskList, tasks.GetComponentsInChildren<TaskUI>().Select(row => row.activeTask));
        Assert.Equal(QuestManager.Instance.questCollection.FindQuestById(questId).Rewards, rewards.GetComponentsInChildren<QuestBookRewardUI>().Select(row => row.reward));
    }

    // The quest book lists the quests offered; the serial quest opened from its row is marked opened, the book closes,
    // and its pop-up shows its quest giver; its pop-up and quest 1's list their tasks and rewards.
    [Fact]
    public void TheQuestBookListsTheOfferedQuestsAndOpensOne()
    {
        GameStart.Boot(dataFolder);
        QuestBookPopUp book = GameStart.NoMissingSprite(OpenQuestBook);
        QuestBookButtonUI[] rows = book.GetComponentsInChildren<QuestBookButtonUI>(true);
        // Sorted first, so the order of the rows doesn't matter.
        Assert.Equal(new[] { 1, 11 }, rows.Select(row => row.aQuest.Id).OrderBy(id => id));

        rows.Single(row => row.aQuest.Id == 11).OpenQuestPopUp();
        EngineLoop.RunFrame();

        Assert.Equal(QuestStateType.IN_PROCESS, Quest(11).QuestState);
        // Opening a quest closes the book; Unity's == null is true for the destroyed object.
        Assert.True(book == null);
        SerialQuestPopUp popUp = GameStart.NoMissingSprite(() => OpenSerialQuest(Quest(11)));
        // The quest giver appears some frames after opening; the wait is bounded.
        Assert.True(EngineLoop.RunUntil(() => popUp.questGiverTarget.childCount == 1 && popUp.questGiverTarget.GetChild(0).gameObject.activeSelf, 300));
        AssertListsTasksAndRewards(11, popUp.tasksGrid, popUp.rewardsGrid);
        QuestPopUp first = GameStart.NoMissingSprite(() => OpenQuestPopUp<QuestPopUp>(new QuestPopUp.PopUpData { ActiveQuestInfo = Quest(1) }));
        AssertListsTasksAndRewards(1, first.tasksGrid, first.rewardsGrid);
    }

    [Fact]
    public void QuestProgressSurvivesARunOfThePlayerOnTheSameData()
    {
        GameStart.Boot(dataFolder);
        InventoryManager.Instance.IncreaseInventoryItem(CurrencyTypes.Coin, 500, 0);
        BuyInStyleShop("evlevo_dress_hat_straw");
        // Quit then Boot on the same folder is a second run of the player.
        EngineLoop.Quit();

        GameStart.Boot(dataFolder);

        // Only the hat was bought, so the quest is left in this state after the first boot.
        Assert.Equal(QuestStateType.IN_PROGRESS_AFTER_COMPLETE, Quest(1).QuestState);
        Assert.Equal(1, Quest(1).ActiveTaskList.Find(t => t.TaskId == 101).GetTaskCounter("Target"));
        Assert.Equal(1, AchievementManager.Instance.GetUnclaimedRewardCount());
        BuyInStyleShop("evlevo_customset_costume_summer");
        Assert.True(Quest(1).IsEndedCompletely());
    }

    // A dress's row in the style shop's hat tab: its buy button takes the price, gives the dress and its experience, and
    // logs the purchase (2204010, named after the pop-up's "buy all" in the reason table).
    [Fact]
    public void BuyingADressFromItsButtonGivesItWithItsExperienceAndLogsThePurchase()
    {
        GameStart.Boot(dataFolder);
        InventoryManager.Instance.IncreaseInventoryItem(CurrencyTypes.Coin, 500, 0);
        GameStart.StyleShopScene();
        GameStart.UiRoot();
        DressUpButtonUI button = GameStart.TabRows<DressUpButtonUI>(GameStart.DressUpScreen<DressUpTabLoader>(), "DressUpTab_Hat").Find(r => r.itemBase.ItemInfo.Name == "evlevo_dress_hat_straw");
        int experience = LevelManager.Instance.Experience;
        var log = new System.Collections.Generic.List<string>();
        Application.LogCallback keep = (condition, stack, type) => log.Add(condition);
        Application.logMessageReceived += keep;

        // Only the straw hat is bought: 500 - 150 leaves 350.
        button.BuyButtonClicked();

        // Removed before the assertions, since a failing assertion would otherwise leave the
        // static callback attached.
        Application.logMessageReceived -= keep;
        Assert.True(Owns("evlevo_dress_hat_straw"));
        Assert.Equal(350, InventoryManager.Instance.Coin);
        Assert.True(LevelManager.Instance.Experience > experience);
        Assert.Contains(log, line => line.StartsWith("Action UnboughtItemsPopUp.BuyAllButtonClicked item " + button.itemBase.ItemInfo.Id));
    }

    [Fact]
    public void APurchaseThePlayerCannotAffordCountsForNothing()
    {
        // No coins are given, so the hat is unaffordable and the purchase fails.
        GameStart.Boot(dataFolder);

        BuyInStyleShop("evlevo_dress_hat_straw");

        Assert.False(Owns("evlevo_dress_hat_straw"));
        Assert.Equal(0, Quest(1).ActiveTaskList.Find(t => t.TaskId == 101).GetTaskCounter("Target"));
        Assert.Equal(0, AchievementManager.Instance.GetUnclaimedRewardCount());
    }

    [Fact]
    public void TheSofaFinishesSerialQuest12AndThePopUpPaysItsSerialRewardOnce()
    {
        GameStart.Boot(dataFolder);
        InventoryManager.Instance.IncreaseInventoryItem(CurrencyTypes.Coin, 500, 0);
        // quest 11: two tiles bought, as TiledItemUI.OkButtonClicked reports each
        for (int i = 0; i < 2; i++)
        {
            // Each call reports one tile purchase; two complete quest 11.
            TaskTraceService.Instance.DataInputForActiveTask(TaskTypes.BuyDecorationItems, new[] { "DecorativeItem", "tile_floor_tiles_white" });
        }
        Assert.True(Quest(11).IsEndedCompletely());

        // the sofa bought in the decoration shop, then sat on twice from its panel in the house
        RoomController room = GameStart.EnterHouse();
        Assert.True(EngineLoop.RunUntil(() => room.IsReady, 600));
        DecorationModeRibbonUI ribbon = ItemJobTests.DecorationMode();
        DecorationItemController sofa = ItemJobTests.DragIntoRoom(ItemJobTests.ShopButtons(4005)[0]);
        ribbon.SaveDecorationModeButtonClicked();
        NeedItemController sofaUse = sofa.GetComponent<NeedItemController>();
        NeedManager.Instance.DecreaseNeed("Rest", 50, 0);
        sofaUse.ApplyInteractionResult();
        sofaUse.ApplyInteractionResult();
        Assert.True(Quest(12).IsEndedCompletely());
        // Cash is already 3 once quest 12 ends; after collecting it is still 3, so the serial
        // reward is not paid twice.
        Assert.Equal(3, InventoryManager.Instance.GetCurrentCurrency(CurrencyTypes.Cash));

        // the quest complete pop-up as its prefab holds it; the player collects
        QuestCompletePopUp popUp = GameStart.PopUp<QuestCompletePopUp>();
        GameObject popUpObject = popUp.gameObject;
        Child(popUpObject, "Grid").AddComponent<UIGrid>();
        popUp.rewardTemplate = Child(popUpObject, "RewardTemplate");
        popUp.rewardTemplate.AddComponent<RewardUI>();
        popUp.description = Child(popUpObject, "Description").AddComponent<LocalizedLabelUI>();
        popUp.collectRewardsButton = Child(popUpObject, "Collect").AddComponent<UIButton>();
        popUp.shareCollectButton = Child(popUpObject, "Share").AddComponent<UIButton>();
        // The data is set before activation, which is when the pop-up reads it.
        popUp.popUpData = new QuestCompletePopUp.PopUpData { CompletedQuest = Quest(12) };
        popUpObject.SetActive(true);
        EngineLoop.RunFrame();
        // The quest has a single reward, so collecting has only one thing to give.
        Assert.Single(Quest(12).questInfo.Rewards);
        popUp.CollectRewards();

        Assert.Equal(3, InventoryManager.Instance.GetCurrentCurrency(CurrencyTypes.Cash));
        // the sofa's experience also passed half of level 1: its mid-level reward, 20
        Assert.Equal(500 - 200 + 100 + 20, InventoryManager.Instance.Coin);
    }
}
