using System;
using System.Collections.Generic;
using Billing;
using Core.Model;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using Xunit;

// Issue 10's jobs from the start: the game is booted as the player boots it, then driven through the calls its
// screens make (BankPopUp's purchase, MysteryChestPopUp's open button).
public class StoreJobTests
{
    private static List<string> Logged(Action run)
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

    private static int TotalPayment()
    {
        return DataManager.Instance.GetFluxData<FluxCommonData>("Common").TotalPayment;
    }

    // What BankPopUp does when a package is chosen.
    private static bool Buy(PaymentPackageType type, int index)
    {
        FluxPaymentManager payments = SingletonComponent<FluxPaymentManager>.Instance;
        return payments.Purchase(payments.GetPackages(type)[index].Id);
    }

    [Fact]
    public void APurchaseIsAnsweredNotPaidAndCreditsNothing()
    {
        GameStart.Boot(GameStart.NewDataFolder());
        Assert.IsType<PaymentHandler>(SingletonComponent<FluxPaymentManager>.Instance.paymentHandler);
        int coins = Balance(CurrencyTypes.Coin);

        List<string> log = Logged(() => Assert.True(Buy(PaymentPackageType.CoinPack, 0)));

        Assert.Contains(log, l => l.Contains("Purchase of coin_small: NotPaid"));
        Assert.Equal(coins, Balance(CurrencyTypes.Coin));
        Assert.Equal(0, TotalPayment());
    }

    private static T Part<T>(GameObject popUp, BankPopUp bank, string field) where T : Component
    {
        var part = new GameObject(field);
        part.transform.parent = popUp.transform;
        T component = part.AddComponent<T>();
        typeof(BankPopUp).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(bank, component);
        return component;
    }

    // The bank pop-up as its prefab holds it (panel, tween, tabs, close button, package grid): opened, its tabs and close
    // button answer a click. (Its package rows are a prefab that is not shipped.)
    [Fact]
    public void TheBankPopUpsTabsAndCloseButtonAnswerAClick()
    {
        GameStart.Boot(GameStart.NewDataFolder());
        var popUp = new GameObject("BankPopUp");
        popUp.AddComponent<UIPanel>();
        popUp.AddComponent<TweenScale>();
        BankPopUp bank = popUp.AddComponent<BankPopUp>();
        bank.closeFromOutside = false;
        bank.darkenPopUpBackground = false;
        UIButton close = Part<UIButton>(popUp, bank, "_closeButton");
        UIButton coins = Part<UIButton>(popUp, bank, "_coinTabButton");
        UIButton gems = Part<UIButton>(popUp, bank, "_gemTabButton");
        Part<UIGrid>(popUp, bank, "_packageGrid");
        EngineLoop.RunFrame();

        Assert.Single(coins.onClick);
        Assert.Single(gems.onClick);
        close.SendMessage("OnClick");
        EngineLoop.RunFrames(60);
        Assert.True(bank == null);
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
        EngineLoop.Quit();

        List<string> firstRun = Logged(() => GameStart.Boot(folder));

        Assert.Equal(new List<string> { "0.9.0", "0.9.1" }, Patched(firstRun));
        Assert.Equal("Garden", DataManager.Instance.GetFluxData<FluxCommonData>("Common").UnlockedRooms["Room2"].RoomType);
        Assert.False(PlayerPrefs.HasKey("LastUnlockedRoom"));
        Assert.Equal(Application.version, PlayerPrefs.GetString("SavedApplicationVersion"));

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
        string player = FluxManager.Instance.client.appuid;
        // As version 0.7.5 left the folder: a player at level 3; patch 0.8.0 clears the device's data.
        LevelManager.Instance.AddExperience(LevelManager.Instance.GetLevelInfo(3).Experience + 10, 1408000);
        PlayerPrefs.SetString("SavedApplicationVersion", "0.7.5");
        PlayerPrefs.Save();
        EngineLoop.Quit();

        List<string> run = Logged(() => GameStart.Boot(folder));

        Assert.Equal(new List<string> { "0.8.0", "0.9.0", "0.9.1" }, Patched(run));
        Assert.Equal(player, FluxManager.Instance.client.appuid);
        Assert.False(GameManager.Instance.IsFirstInstall());
        Assert.Equal(3, LevelManager.Instance.Level);
        Assert.Equal(LevelManager.Instance.GetLevelInfo(3).Experience + 10, LevelManager.Instance.Experience);
    }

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
        Assert.Equal(coins + reward.RewardData.Value, Balance(CurrencyTypes.Coin));
        Assert.False(chest.CanClaimFreeChest);
        Assert.False(chests.ClaimFreeChest(chest.ChestId));
        Assert.Equal(0, chest.ChestCount);

        // The timer outlives the run.
        EngineLoop.Quit();
        GameStart.Boot(folder);
        chests = SingletonComponent<MysteryChestManager>.Instance;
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

        AppStore.AnswerNextPurchasePaid();
        Assert.True(payments.Purchase(gems.Id));
        Assert.True(payments.Purchase(gems.Id));

        Assert.Equal(cash + gems.items[0].amount, Balance(CurrencyTypes.Cash));
        Assert.Equal(1, TotalPayment());
        Assert.False(payments.Purchase("no_such_pack"));
    }

    [Fact]
    public void TheBigRewardComesOnceAfterEveryRequiredRewardAndNoChestOpensNothing()
    {
        GameStart.Boot(GameStart.NewDataFolder());
        MysteryChestManager chests = SingletonComponent<MysteryChestManager>.Instance;
        ActiveMysteryChestInfo chest = chests.GetActiveMysteryChestInfo();

        Assert.Null(chests.OpenChest(chest.ChestId));
        Assert.Null(chests.ClaimBigReward(chest.ChestId));

        chests.AddChest(chest.ChestId, 50);
        while (!chest.IsBigRewardReady())
        {
            Assert.NotNull(chests.OpenChest(chest.ChestId));
        }

        Assert.Equal(chest.GetChest().GetBigReward(), chests.ClaimBigReward(chest.ChestId));
        Assert.Null(chests.ClaimBigReward(chest.ChestId));
        Assert.Null(chests.OpenChest(chest.ChestId + 1));
    }
}
