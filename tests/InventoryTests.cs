/*
 * Exercises the inventory and score managers the way a running game does. Each test gets a fresh
 * engine loop and its own temporary data folder, and starts the managers through StartPlayer. It
 * then grants currency through reward objects, spends it, and checks balances, subscriber notices,
 * conversions, requirements and energy refill. Saved state lives in the data folder, so the
 * restart test reuses it while every other test starts from an empty one.
 */
using System;
using System.Collections;
using System.IO;
using com.calnero.managers.rewardManager;
using com.calnero.requirements;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using Xunit;

public class InventoryTests
{
    private readonly string dataFolder;

    public InventoryTests()
    {
        EngineLoop.Reset();
        // A new GUID per test instance keeps balances saved by one test out of the next; the
        // restart test sets this same path again to read them back.
        dataFolder = Path.Combine(Path.GetTempPath(), "inventory-" + Guid.NewGuid().ToString("N"));
        Application.SetDataFolder(dataFolder);
    }

    // What the first scene does: sources set, connection up, then the managers are enabled and waited for.
    private static void StartPlayer()
    {
        AssetBundleManager.Instance.SetSourceTypes(ServerSourceAddress.Local, XmlSourceType.Local, null);
        ConnectionManager.Instance.enabled = true;
        InventoryManager.Instance.enabled = true;
        ScoreManager.Instance.enabled = true;
        // The 200-frame cap turns managers that never become ready into a failed assert instead of
        // an endless loop.
        Assert.True(EngineLoop.RunUntil(() => InventoryManager.IsManagerActiveAndReady() && ScoreManager.IsManagerActiveAndReady(), 200));
    }

    private static Dress LoadHat()
    {
        DressCollection dresses = null;
        AssetBundleManager.Instance.LoadCollectionAsyncFromXml<DressCollection>("Dresses", d => dresses = d);
        // Loading is asynchronous, so frames are pumped until the callback has filled the
        // collection, for at most 20 frames.
        EngineLoop.RunUntil(() => dresses != null, 20);
        return dresses.GetDressDetailsById(2001);
    }

    private class Recorder : IInventorySubscriber
    {
        /// <summary>
        /// Holds only the most recent change, formatted as currency, old and new amount, for
        /// example "Coin 200-&gt;50".
        /// </summary>
        public string last;
        public void Subscribe() { }
        public void CancelSubscription() { }
        public void InventoryRefreshed(CurrencyTypes currencyType, int oldValue, int newValue) { last = currencyType + " " + oldValue + "->" + newValue; }
    }

    [Fact]
    public void BuyingAnItemTakesItsPriceAndAPurchaseThePlayerCantAffordIsRefused()
    {
        StartPlayer();
        Dress hat = LoadHat();
        var recorder = new Recorder();
        InventoryManager.Instance.AddDelegate(recorder);
        // Grants 200 coins. The hat costs 150 coins, so the first purchase leaves 200 - 150 = 50.
        // The second finds 50 short of 150, so both the check and the purchase return false and
        // the balance stays 50.
        new RewardCoin().OnGiveReward(new RewardData((int)RewardType.Coin, 0, 200), 1);
        Assert.Equal(200, InventoryManager.Instance.Coin);

        Assert.True(InventoryManager.Instance.CheckCurrency(hat.ItemInfo.Price));
        Assert.True(InventoryManager.Instance.DecreaseInventoryItem(hat.ItemInfo.Price, 2104000, hat.ItemInfo.Id));
        Assert.Equal(50, InventoryManager.Instance.Coin);
        Assert.Equal("Coin 200->50", recorder.last);

        Assert.False(InventoryManager.Instance.CheckCurrency(hat.ItemInfo.Price, true));
        Assert.False(InventoryManager.Instance.DecreaseInventoryItem(hat.ItemInfo.Price, 2104000, hat.ItemInfo.Id));
        Assert.Equal(50, InventoryManager.Instance.Coin);
    }

    [Fact]
    public void TheBalanceIsKeptAcrossARestartOnTheSameDataFolder()
    {
        StartPlayer();
        new RewardCash().OnGiveReward(new RewardData((int)RewardType.Cash, 0, 7), 1);
        new RewardCoin().OnGiveReward(new RewardData((int)RewardType.Coin, 0, 30), 1);
        // Quitting and resetting drops the running managers; setting the same folder again lets
        // the second StartPlayer read what the first run saved.
        EngineLoop.Quit();
        EngineLoop.Reset();
        Application.SetDataFolder(dataFolder);

        StartPlayer();

        Assert.Equal(7, InventoryManager.Instance.GetCurrentCurrency(CurrencyTypes.HARD_CURRENCY));
        Assert.Equal(30, InventoryManager.Instance.GetCurrentCurrency(CurrencyTypes.SoftCurrency));
    }

    [Fact]
    public void APriceConvertsToCoinsCashAndHomeValue()
    {
        StartPlayer();
        var price = new com.calnero.xml.Currency(CurrencyTypes.Cash, 3);
        Assert.Equal(300, InventoryManager.Instance.ConvertCurrency(price, CurrencyTypes.Coin).Amount);
        Assert.Equal(300, InventoryManager.Instance.ConvertCurrency(price, CurrencyTypes.Home).Amount);
        // The asserts expect 100 coins per cash unit, so 3 cash is 300, and 250 coins convert to 2
        // gems with the remaining fraction dropped.
        Assert.Equal(2, InventoryManager.Instance.ConvertCurrency(new com.calnero.xml.Currency(CurrencyTypes.Coin, 250), CurrencyTypes.Gem).Amount);
        Assert.Equal(3, InventoryManager.Instance.ConvertCurrency(price, CurrencyTypes.Cash).Amount);
    }

    [Fact]
    public void HomeValueAndStylePointRequirementsPassOnceTheScoresReachThem()
    {
        StartPlayer();
        var homeValue = new Requirement(RequirementType.HomeValue, 0, 100);
        var stylePoint = new Requirement(RequirementType.StylePoint, 0, 40);
        var price = new Requirement(RequirementType.PriceCost, (int)CurrencyTypes.Coin, 10);
        Assert.False(homeValue.CheckRequirement());
        // A fresh player has neither the home value nor 10 coins, so both requirements start
        // unmet.
        Assert.False(price.CheckRequirement());

        ScoreManager.Instance.AddScore(ScoreType.DecorationValue, 70, 2104000);
        ScoreManager.Instance.AddScore(ScoreType.StylePoint, 40, 3107030);
        InventoryManager.Instance.IncreaseInventoryItem(CurrencyTypes.Coin, 10, 1);

        // The expected 110 is the 70 decoration value plus the 40 style points, enough for the 100
        // home value requirement.
        Assert.Equal(110, ScoreManager.Instance.GetHomeValue());
        Assert.True(new System.Collections.Generic.List<Requirement> { homeValue, stylePoint, price }.CheckRequirements());
    }

    [Fact]
    public void SpentEnergyRefillsOverTimeUpToTheMaximum()
    {
        StartPlayer();
        ScoreManager scores = ScoreManager.Instance;
        // One energy unit comes back every 2 seconds, so after spending, the next arrival is at
        // most 2 seconds away.
        scores.energyRefillSeconds = 2f;
        Assert.True(scores.IsFull(ScoreType.Energy));
        // Asking for one more than the maximum is refused and takes nothing, as the later
        // maxEnergy - 3 shows.
        Assert.False(scores.DecreaseScore(ScoreType.Energy, scores.maxEnergy + 1, 1));

        Assert.True(scores.CheckEnergyRequirement(3, false));
        Assert.True(scores.DecreaseScore(ScoreType.Energy, 3, 1));
        Assert.Equal(scores.maxEnergy - 3, scores.GetScoreDetails<Energy>(ScoreType.Energy).CurrentValue);
        Assert.InRange(scores.GetNextEnergyArrival(), 0.1, 2.0);

        float end = Time.realtimeSinceStartup + 4.5f;
        EngineLoop.RunUntil(() => Time.realtimeSinceStartup >= end, 100000);
        // After 4.5 seconds two 2-second refills have arrived, so 3 spent units become maxEnergy -
        // 1. The next 10 seconds bring the last one, after which no arrival is pending and the
        // arrival time reads 0.
        Assert.Equal(scores.maxEnergy - 1, scores.GetScoreDetails(ScoreType.Energy).CurrentValue);

        end = Time.realtimeSinceStartup + 10f;
        EngineLoop.RunUntil(() => Time.realtimeSinceStartup >= end, 100000);
        Assert.True(scores.IsFull(ScoreType.Energy));
        Assert.Equal(0.0, scores.GetNextEnergyArrival());
    }
}
