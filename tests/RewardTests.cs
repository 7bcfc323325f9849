/*
 * Tests BaseRewardManager's commit and submit steps through a small subclass that pays only coins
 * and cash. Each test resets the engine loop and uses its own temporary data folder. The first
 * test commits rewards before the inventory starts, then checks that they are paid once it is
 * ready and that submitting pays nothing more. The second test checks which rewards are refused at
 * the start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.calnero.managers.rewardManager;
using FluxCore;
using UnityEngine;
using Xunit;

public class RewardTests
{
    public RewardTests()
    {
        EngineLoop.Reset();
        Application.SetDataFolder(Path.Combine(Path.GetTempPath(), "rewards-" + Guid.NewGuid().ToString("N")));
    }

    // A reward manager that pays only coins and cash, through the first commit's RewardCoin and RewardCash, as the
    // game's RewardManager pays them.
    private class CurrencyRewardManager : BaseRewardManager<CurrencyRewardManager>
    {
        /// <summary>
        /// Maps each payable reward type to its helper. Any type missing from this map is not
        /// handled by the subclass.
        /// </summary>
        private readonly Dictionary<RewardType, RewardBase> helpers = new Dictionary<RewardType, RewardBase>
        {
            { RewardType.Coin, new RewardCoin() },
            { RewardType.Cash, new RewardCash() }
        };

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for a type that is not in the map.
        /// </summary>
        public override bool CanGiveType(int type) { return helpers[(RewardType)type].CanGiveType(); }
        /// <summary>
        /// Only coin and cash are valid, so an Experience reward is refused.
        /// </summary>
        public override bool IsValidReward(RewardData reward) { return helpers.ContainsKey((RewardType)reward.Type); }
        protected override bool OnGiveReward(RewardData reward, int reasonId, int reasonItemId = 0) { helpers[(RewardType)reward.Type].OnGiveReward(reward, reasonId, reasonItemId); return true; }
        protected override bool OnRollbackReward(RewardData reward, int reasonId, int reasonItemId = 0) { helpers[(RewardType)reward.Type].OnRollbackReward(reward, reasonId, reasonItemId); return true; }
    }

    [Fact]
    public void ARewardCommittedBeforeTheInventoryIsReadyIsPaidOnceItIsAndSubmittingItOrOneNeverCommittedPaysNothing()
    {
        var rewards = CurrencyRewardManager.Instance;
        var coins = new RewardData((int)RewardType.Coin, 0, 40);
        var cash = new RewardData((int)RewardType.Cash, 0, 2);
        // Both rewards are committed under reason 1408000 and item 5 while the inventory is still
        // disabled.
        rewards.CommitRewards(new List<RewardData> { coins, cash }, 1408000, 5);

        AssetBundleManager.Instance.SetSourceTypes(ServerSourceAddress.Local, XmlSourceType.Local, null);
        ConnectionManager.Instance.enabled = true;
        InventoryManager.Instance.enabled = true;
        // Once the inventory is enabled, the committed rewards arrive: 40 coins and 2 cash.
        Assert.True(EngineLoop.RunUntil(() => InventoryManager.Instance.Coin == 40, 200));
        Assert.Equal(2, InventoryManager.Instance.GetCurrentCurrency(CurrencyTypes.Cash));

        // Submitting the committed coin reward succeeds but adds nothing. The balance stays at 40
        // because the coins were already paid at commit.
        Assert.True(rewards.SubmitReward(coins, 1408000, 5));
        Assert.Equal(40, InventoryManager.Instance.Coin);
        // A second submit of the same reward fails, as does submitting a reward that was never
        // committed.
        Assert.False(rewards.SubmitReward(coins, 1408000, 5));
        Assert.False(rewards.SubmitReward(new RewardData((int)RewardType.Coin, 0, 5), 1));
        Assert.Equal(40, InventoryManager.Instance.Coin);
    }

    [Fact]
    public void AnInvalidRewardIsRefused()
    {
        var rewards = CurrencyRewardManager.Instance;
        Assert.False(rewards.CheckRewardData(null));
        // A coin reward of amount 0 is refused.
        Assert.False(rewards.CommitReward(new RewardData((int)RewardType.Coin, 0, 0), 1));
        Assert.False(rewards.CommitReward(new RewardData((int)RewardType.Experience, 0, 10), 1, 0, true));
    }
}
