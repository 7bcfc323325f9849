/*
 * Checks that PriceCostUI tells the screen above it, through IHavePrerequisites, when the player's
 * coins cross its price, and that it shows or hides its met mark to match. The test loads local
 * data, builds the price row as UnlockRoomPopUp would, then grants and spends coins around the
 * threshold.
 */
using System;
using System.IO;
using com.calnero.managers.rewardManager;
using com.calnero.localization;
using com.calnero.xml;
using FluxCore;
using UnityEngine;
using Xunit;

public class PrerequisiteUITests
{
    public PrerequisiteUITests()
    {
        EngineLoop.Reset();
        Application.SetDataFolder(Path.Combine(Path.GetTempPath(), "prerequisites-" + Guid.NewGuid().ToString("N")));
    }

    /// <summary>
    /// Screen double that counts how often its prerequisites are reported as updated.
    /// </summary>
    private class Holder : MonoBehaviour, IHavePrerequisites
    {
        public int updates;

        public void PrerequisitesAreUpdated()
        {
            updates++;
        }
    }

    [Fact]
    public void PriceTellsItsScreenWhenThePlayerCanPayIt()
    {
        AssetBundleManager.Instance.SetSourceTypes(ServerSourceAddress.Local, XmlSourceType.Local, null);
        ConnectionManager.Instance.enabled = true;
        InventoryManager.Instance.enabled = true;
        // Waits up to 200 frames for both the inventory and localization to be ready.
        Assert.True(EngineLoop.RunUntil(() => InventoryManager.IsManagerActiveAndReady()
            && SingletonComponent<LocalizationManager>.Instance.IsReady(), 200));

        // what UnlockRoomPopUp does for a room's coin price
        Holder popUp = new GameObject("UnlockRoomPopUp").AddComponent<Holder>();
        GameObject row = NGUITools.AddChild(popUp.gameObject);
        row.AddComponent<UILabel>();
        row.AddComponent<LocalizedLabelUI>();
        PriceCostUI priceCostUI = row.AddComponent<PriceCostUI>();
        priceCostUI.metMark = NGUITools.AddChild(row);
        int coins = InventoryManager.Instance.Coin;
        // The price is 100 more than the player holds, so it starts unmet.
        priceCostUI.currencyCost = new Currency(CurrencyTypes.Coin, coins + 100);
        priceCostUI.TranslationPrefix = "ui.popup.unlockroom.pricecost.";
        EngineLoop.RunFrame();

        Assert.EndsWith((coins + 100) + " coins", row.GetComponent<UILabel>().text);
        Assert.False(priceCostUI.metMark.activeSelf);

        new RewardCoin().OnGiveReward(new RewardData((int)RewardType.Coin, 0, 50), 1);
        // The first 50-coin grant still leaves the player 50 short, so no update is reported.
        Assert.Equal(0, popUp.updates);

        new RewardCoin().OnGiveReward(new RewardData((int)RewardType.Coin, 0, 50), 1);
        // The second grant brings the coins exactly to the price, so one update is reported and
        // the mark is shown.
        Assert.Equal(1, popUp.updates);
        Assert.True(priceCostUI.metMark.activeSelf);

        Assert.True(InventoryManager.Instance.DecreaseInventoryItem(CurrencyTypes.Coin, 1, 0));
        // Spending one coin drops the player below the price again, which is also reported and
        // hides the mark.
        Assert.Equal(2, popUp.updates);
        Assert.False(priceCostUI.metMark.activeSelf);
    }
}
