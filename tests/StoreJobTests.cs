/*
 * Boots the game into new data folders and drives the payment manager, the version patches and the
 * mystery chest manager through the calls their screens make. Logged captures every log message
 * raised during an action, and several tests assert on those lines, since some outcomes show only
 * in the log. Widget, SetField and Open build a pop-up by hand: child objects named like the
 * prefab's, private references filled in, then activation and one frame so Start runs. Restarts
 * are modelled by EngineLoop.Quit followed by a new Boot on the same folder, so anything asserted
 * after the second boot had to be saved.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Billing;
using Core.Model;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using Xunit;

// The store jobs from the start: the game is booted as the player boots it, then driven through the calls its
// screens make (BankPopUp's package rows, MysteryChestPopUp's open button and its opening).
public class StoreJobTests
{
    /// <summary>
    /// The handler is removed in finally, so a run that throws does not leave it attached to later
    /// tests. Only the message text is kept, in the order received.
    /// </summary>
    internal static List<string> Logged(Action run)
    {
        List<string> lines = new List<string>();
        Application.LogCallback keep = (condition, stack, type) => lines.Add(condition);
        Application.logMessageReceived += keep;
        try
        {
            run();
        }
        finally
        {
            Application.logMessageReceived -= keep;
        }
        return lines;
    }

    private static int Balance(CurrencyTypes currency)
    {
        return ManagerBase<InventoryManager>.Instance.GetCurrentCurrency(currency);
    }

    /// <summary>
    /// Reads TotalPayment from the common flux data. The tests below expect 0 after an unpaid
    /// purchase and 1 after one paid purchase.
    /// </summary>
    private static int TotalPayment()
    {
        return DataManager.Instance.GetFluxData<FluxCommonData>("Common").TotalPayment;
    }

    /// <summary>
    /// Parenting the child makes transform.Find on the parent able to reach it by name, which
    /// ChooseCoinPack relies on.
    /// </summary>
    private static T Widget<T>(GameObject parent, string name) where T : Component
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child.AddComponent<T>();
    }

    private static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    // Opened: its Start sets it up.
    private static void Open(PopUpBase popUp)
    {
        popUp.gameObject.SetActive(true);
        EngineLoop.RunFrame();
    }

    // The bank as its prefab holds it, opened; the player taps the gem tab, the coin tab, then a package row.
    private static BankPopUp ChooseCoinPack(int index)
    {
        BankPopUp bank = GameStart.PopUp<BankPopUp>();
        // Each button's object is named after its field, so it can be found later through
        // bank.transform.Find with that same name.
        foreach (string button in new[] { "_closeButton", "_coinTabButton", "_gemTabButton" })
        {
            SetField(bank, button, Widget<UIButton>(bank.gameObject, button));
        }
        UIGrid packages = Widget<UIGrid>(bank.gameObject, "Packages");
        SetField(bank, "_packageGrid", packages);
        Open(bank);
        FluxPaymentManager payments = SingletonComponent<FluxPaymentManager>.Instance;
        // EventDelegate.Execute runs the button's onClick delegates as a tap would. The next frame
        // lets the grid refill before its children are counted.
        EventDelegate.Execute(bank.transform.Find("_gemTabButton").GetComponent<UIButton>().onClick);
        EngineLoop.RunFrame();
        // One row per package: the grid's child count must equal the number of gem packages, and
        // after the coin tab, the number of coin packages.
        Assert.Equal(payments.GetPackages(PaymentPackageType.GemPack).Count, packages.transform.childCount);
        EventDelegate.Execute(bank.transform.Find("_coinTabButton").GetComponent<UIButton>().onClick);
        EngineLoop.RunFrame();
        Assert.Equal(payments.GetPackages(PaymentPackageType.CoinPack).Count, packages.transform.childCount);
        // Taps the row at the given index and returns while the bank is still open.
        EventDelegate.Execute(packages.transform.GetChild(index).GetComponent<UIButton>().onClick);
        return bank;
    }

    // The mystery chest pop-up as its prefab holds it, opened: its reward grid.
    private static UIGrid OpenMysteryChestPopUp()
    {
        MysteryChestPopUp popUp = GameStart.PopUp<MysteryChestPopUp>();
        GameObject root = popUp.gameObject;
        SetField(popUp, "_closeButton", Widget<UIButton>(root, "Close"));
        SetField(popUp, "_openButton", Widget<UIButton>(root, "Open"));
        SetField(popUp, "_chestCountLabel", Widget<UILabel>(Widget<UIWidget>(root, "Count").gameObject, "Label"));
        BuyButtonUI buy = Widget<UIButton>(root, "Buy").gameObject.AddComponent<BuyButtonUI>();
        SetField(buy, "_amountLabel", Widget<UILabel>(buy.gameObject, "Amount"));
        SetField(buy, "_amountIcon", Widget<UISprite>(buy.gameObject, "Icon"));
        SetField(popUp, "_buyButton", buy);
        SetField(popUp, "_chestNameLabel", Widget<UILabel>(root, "Name").gameObject.AddComponent<LocalizedLabelUI>());
        SetField(popUp, "_countdownLabel", Widget<UILabel>(root, "Countdown").gameObject.AddComponent<TimeDifferenceUI>());
        SetField(popUp, "_freechestCountdownLabel", Widget<UILabel>(Widget<UIWidget>(root, "FreeChest").gameObject, "Countdown").gameObject.AddComponent<TimeDifferenceUI>());
        MysteryChestRewardUI mainReward = Widget<MysteryChestRewardUI>(root, "MainReward");
        SetField(mainReward, "_claimedIndicator", Widget<UISprite>(mainReward.gameObject, "Claimed").gameObject);
        SetField(mainReward, "_rewardSprite", Widget<UISprite>(mainReward.gameObject, "Sprite"));
        SetField(mainReward, "_rewardValueTable", Widget<UITable>(mainReward.gameObject, "Value"));
        SetField(mainReward, "_rewardValueIcon", Widget<UISprite>(mainReward.gameObject, "Icon"));
        SetField(mainReward, "_rewardValue", Widget<UILabel>(mainReward.gameObject, "Amount"));
        SetField(popUp, "_mainReward", mainReward);
        SetField(popUp, "_mainRewardDescription", Widget<UILabel>(root, "Description").gameObject.AddComponent<LocalizedLabelUI>());
        SetField(popUp, "_rewardGrid", Widget<UIGrid>(root, "Rewards"));
        SetField(popUp, "_chestTweener", Widget<TweenRotation>(root, "Chest"));
        Open(popUp);
        return root.transform.Find("Rewards").GetComponent<UIGrid>();
    }

    [Fact]
    public void APurchaseIsAnsweredNotPaidAndCreditsNothing()
    {
        GameStart.Boot(GameStart.NewDataFolder());
        // IsType requires exactly PaymentHandler, not a subclass.
        Assert.IsType<PaymentHandler>(SingletonComponent<FluxPaymentManager>.Instance.paymentHandler);
        int coins = Balance(CurrencyTypes.Coin);
        GameStart.EnterHouse();
        // the house's first-time tutorial passes its welcome, whose pop-up is not shipped, and waits for the camera's slide
        Assert.True(EngineLoop.RunUntil(() => TutorialManager.Instance.GetTutorial(TutorialType.FirstTimeTutorial).currentTutorialStep?.GetType().Name == "SlideCameraStep", 60));
        // Touch is on before the bank opens, so the later checks show the bank turning it off and
        // back on.
        Assert.True(TouchManager.Instance.isActive);

        BankPopUp bank = null;
        // The bank is assigned inside the lambda so it is still reachable after logging stops.
        List<string> log = Logged(() => bank = ChooseCoinPack(0));

        // Only the log shows the purchase's outcome. The balance and payment total below show that
        // nothing was credited.
        Assert.Contains(log, l => l.Contains("Purchase of coin_small: NotPaid"));
        Assert.Equal(coins, Balance(CurrencyTypes.Coin));
        Assert.Equal(0, TotalPayment());
        // the bank is still open, touch off behind it; its close button gives touch back
        Assert.False(TouchManager.Instance.isActive);
        EventDelegate.Execute(bank.transform.Find("_closeButton").GetComponent<UIButton>().onClick);
        // Unity's overloaded == treats a destroyed object as null, so this waits for the bank to
        // be destroyed, up to 60 frames.
        Assert.True(EngineLoop.RunUntil(() => bank == null, 60));
        Assert.True(TouchManager.Instance.isActive);
    }

    [Fact]
    public void DataSavedByVersion080GetsTheLaterPatchesOnceEach()
    {
        string folder = GameStart.NewDataFolder();
        GameStart.Boot(folder);
        // As version 0.8.0 left the folder: its version saved, a named garden not yet among the unlocked rooms.
        FluxRoomData garden = DataManager.Instance.GetFluxData<FluxRoomData>("Room2");
        garden.DisplayName = "Garden";
        DataManager.Instance.SyncFluxData("Room2", garden, true);
        PlayerPrefs.SetString("SavedApplicationVersion", "0.8.0");
        PlayerPrefs.SetString("LastUnlockedRoom", "Room2");
        PlayerPrefs.Save();
        // Quitting before the next boot makes the second boot read the prefs saved above.
        EngineLoop.Quit();

        List<string> firstRun = Logged(() => GameStart.Boot(folder));

        // For a saved 0.8.0, only the later patches run, in this order.
        Assert.Equal(new List<string> { "0.9.0", "0.9.1" }, Patched(firstRun));
        // The garden's display name now appears as the RoomType of its entry in UnlockedRooms.
        Assert.Equal("Garden", DataManager.Instance.GetFluxData<FluxCommonData>("Common").UnlockedRooms["Room2"].RoomType);
        Assert.False(PlayerPrefs.HasKey("LastUnlockedRoom"));
        // The saved version becomes the running one, so the next boot finds nothing to patch.
        Assert.Equal(Application.version, PlayerPrefs.GetString("SavedApplicationVersion"));

        // The key is set again so the second run shows whether the patch that removed it runs
        // twice: it must survive with no patch logged.
        PlayerPrefs.SetString("LastUnlockedRoom", "Room3");
        PlayerPrefs.Save();
        EngineLoop.Quit();
        List<string> secondRun = Logged(() => GameStart.Boot(folder));

        Assert.Empty(Patched(secondRun));
        Assert.Equal("Room3", PlayerPrefs.GetString("LastUnlockedRoom"));
    }

    [Fact]
    public void DataSavedByVersion075KeepsItsPlayerThroughThePatches()
    {
        string folder = GameStart.NewDataFolder();
        GameStart.Boot(folder);
        // The player id is taken before the patches, to show that it survives them.
        string player = FluxManager.Instance.client.appuid;
        // As version 0.7.5 left the folder: a player at level 3; patch 0.8.0 clears the device's data.
        LevelManager.Instance.AddExperience(LevelManager.Instance.GetLevelInfo(3).Experience + 10, 1408000);
        PlayerPrefs.SetString("SavedApplicationVersion", "0.7.5");
        PlayerPrefs.Save();
        EngineLoop.Quit();

        List<string> run = Logged(() => GameStart.Boot(folder));

        Assert.Equal(new List<string> { "0.8.0", "0.9.0", "0.9.1" }, Patched(run));
        // Even with the device data cleared by the 0.8.0 patch, the player's id, level and
        // experience come back unchanged.
        Assert.Equal(player, FluxManager.Instance.client.appuid);
        Assert.False(GameManager.Instance.IsFirstInstall());
        Assert.Equal(3, LevelManager.Instance.Level);
        Assert.Equal(LevelManager.Instance.GetLevelInfo(3).Experience + 10, LevelManager.Instance.Experience);
    }

    /// <summary>
    /// Extracts each version from the lines that finished a patch. For example, in "Version patch
    /// 0.9.0 done (Status)", at is 0, the version starts at 0+14 (the length of "Version patch "),
    /// and " done" sits at 19, so 19-0-14 = 5 characters give "0.9.0".
    /// </summary>
    private static List<string> Patched(List<string> log)
    {
        List<string> versions = new List<string>();
        foreach (string line in log)
        {
            int at = line.IndexOf("Version patch ");
            if (at >= 0 && line.EndsWith(" done (Status)"))
            {
                versions.Add(line.Substring(at + 14, line.IndexOf(" done") - at - 14));
            }
        }
        return versions;
    }

    [Fact]
    public void TheFreeMysteryChestPaysItsRewardAndASecondClaimWaitsForItsTimer()
    {
        string folder = GameStart.NewDataFolder();
        GameStart.Boot(folder);
        MysteryChestManager chests = SingletonComponent<MysteryChestManager>.Instance;
        ActiveMysteryChestInfo chest = chests.GetActiveMysteryChestInfo();
        Assert.True(chest.CanClaimFreeChest);
        int coins = Balance(CurrencyTypes.Coin);

        // MysteryChestPopUp's open button: the free chest is claimed, opened, and its reward shown (and given).
        UnityEngine.Random.InitState(0);
        Assert.True(chests.ClaimFreeChest(chest.ChestId));
        MysteryChestReward reward = chests.OpenChest(chest.ChestId);
        RewardSinglePopUp.Create(reward.RewardData, "ui.reward.singlepopup.title", 0, chest.GetChest().Id);

        Assert.Equal(RewardType.Coin, (RewardType)reward.RewardData.Type);
        // The coin balance rises by exactly the reward's value along this claim, open and pop-up
        // path.
        Assert.Equal(coins + reward.RewardData.Value, Balance(CurrencyTypes.Coin));
        Assert.False(chest.CanClaimFreeChest);
        Assert.False(chests.ClaimFreeChest(chest.ChestId));
        // The free claim used up the chest it granted.
        Assert.Equal(0, chest.ChestCount);

        // The timer outlives the run.
        EngineLoop.Quit();
        GameStart.Boot(folder);
        chests = SingletonComponent<MysteryChestManager>.Instance;
        // After a reboot on the same folder, the free chest's timer is still running, within the
        // range set here, so it was saved.
        Assert.InRange(chests.GetRemainingFreeChestTime(chest.ChestId), 1f, 8 * 3600f);
        Assert.False(chests.ClaimFreeChest(chest.ChestId));
    }

    [Fact]
    public void OnlyATestsOwnAnswerMakesOnePurchasePaidAndAnUnknownPackageIsRefused()
    {
        GameStart.Boot(GameStart.NewDataFolder());
        FluxPaymentManager payments = SingletonComponent<FluxPaymentManager>.Instance;
        Package gems = payments.GetPackages(PaymentPackageType.GemPack)[0];
        int cash = Balance(CurrencyTypes.Cash);

        // Only the next purchase is answered paid. The second Purchase still returns true, yet the
        // cash and payment total show just one credit, so true means the purchase was made, not
        // that it was paid.
        AppStore.AnswerNextPurchasePaid();
        Assert.True(payments.Purchase(gems.Id));
        Assert.True(payments.Purchase(gems.Id));

        Assert.Equal(cash + gems.items[0].amount, Balance(CurrencyTypes.Cash));
        Assert.Equal(1, TotalPayment());
        // An id that matches no package is refused.
        Assert.False(payments.Purchase("no_such_pack"));
    }

    [Fact]
    public void TheBigRewardComesOnceAfterEveryRequiredRewardAndNoChestOpensNothing()
    {
        GameStart.Boot(GameStart.NewDataFolder());
        MysteryChestManager chests = SingletonComponent<MysteryChestManager>.Instance;
        ActiveMysteryChestInfo chest = chests.GetActiveMysteryChestInfo();

        // Before any chest is added, both opening and the big reward give null.
        Assert.Null(chests.OpenChest(chest.ChestId));
        Assert.Null(chests.ClaimBigReward(chest.ChestId));

        chests.AddChest(chest.ChestId, 50);
        // Each open must give a reward. If the chests ran out before the big reward was ready,
        // OpenChest would return null and the assertion would stop the test instead of looping
        // forever.
        while (!chest.IsBigRewardReady())
        {
            Assert.NotNull(chests.OpenChest(chest.ChestId));
        }

        int cash = Balance(CurrencyTypes.Cash);
        UIGrid grid = GameStart.NoMissingSprite(OpenMysteryChestPopUp);
        // it lists the required rewards, and its More row's button asks for the pop-up of the other rewards
        Assert.Equal(3, grid.GetComponentsInChildren<MysteryChestRewardUI>().Length);
        List<string> log = Logged(() => EventDelegate.Execute(grid.transform.Find("MoreReward").GetComponent<UIButton>().onClick));
        // The click is checked through the prefab path it logs.
        Assert.Contains(log, line => line.EndsWith("Prefabs/PopUps/MysteryChestMorePopUp"));

        // Once the pop-up has opened, the big reward counts as given, and its value is already in
        // cash.
        Assert.True(chest.IsBigRewardGiven);
        Assert.Equal(cash + chest.GetChest().GetBigReward().RewardData.Value, Balance(CurrencyTypes.Cash));
        Assert.Null(chests.ClaimBigReward(chest.ChestId));
        // A chest id that is not active gives null.
        Assert.Null(chests.OpenChest(chest.ChestId + 1));

        // the pop-up of the other rewards (its More button's), as its prefab holds it, lists each as a reward item
        MysteryChestMorePopUp more = GameStart.PopUp<MysteryChestMorePopUp>();
        SetField(more, "_closeButton", Widget<UIButton>(more.gameObject, "Close"));
        UIGrid rewards = Widget<UIGrid>(more.gameObject, "Rewards");
        SetField(more, "_rewardGrid", rewards);
        // The data is set before Open so that Start reads it when it builds the rows.
        more.popUpData = new MysteryChestMorePopUp.PopUpData { Rewards = chest.GetChest().GetUnrequiredRewards() };
        Open(more);
        Assert.Equal(chest.GetChest().GetUnrequiredRewards().Count, rewards.GetComponentsInChildren<MysteryChestRewardUI>().Length);
    }
}
