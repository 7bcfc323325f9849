using System.Collections.Generic;
using FluxCore;
using Newtonsoft.Json;

/// <summary>
/// The player's state in the running mystery chest event: the chests in hand (ChestCount), the rewards drawn so far
/// and whether the big reward was given. Saved by the MysteryChestManager.
/// </summary>
public class ActiveMysteryChestInfo
{
    public int ChestId;
    public int ChestCount;
    public bool IsBigRewardGiven;
    public List<int> GivenRewardIds = new List<int>();

    private MysteryChestInfo chest;

    public ActiveMysteryChestInfo()
    {
    }

    public ActiveMysteryChestInfo(MysteryChestInfo chestInfo)
    {
        ChestId = chestInfo.Id;
        chest = chestInfo;
    }

    public void SetChest(MysteryChestInfo chestInfo)
    {
        chest = chestInfo;
    }

    public MysteryChestInfo GetChest()
    {
        return chest;
    }

    /// <summary>
    /// The free chest's timer has run out (or never ran): one chest can be claimed for free.
    /// </summary>
    [JsonIgnore]
    public bool CanClaimFreeChest
    {
        get
        {
            return chest.HaveFreeChestTimer()
                   && SingletonComponent<MysteryChestManager>.Instance.GetRemainingFreeChestTime(ChestId) <= 0f;
        }
    }

    public bool IsRewardGiven(int rewardId)
    {
        if (rewardId == chest.GetBigReward().RewardId)
        {
            return IsBigRewardGiven;
        }
        return GivenRewardIds.Contains(rewardId);
    }

    /// <summary>
    /// Every required reward has been drawn: the big reward can be claimed.
    /// </summary>
    public bool IsBigRewardReady()
    {
        return chest.GetRequiredRewards().TrueForAll(r => GivenRewardIds.Contains(r.RewardId));
    }

    public bool IsAllUniqueRewardsGiven()
    {
        return chest.Rewards.TrueForAll(r => !r.IsGivenOnce() || GivenRewardIds.Contains(r.RewardId));
    }

    /// <summary>
    /// The rewards that can still be drawn: those given once that were not drawn yet, and every other.
    /// </summary>
    public List<MysteryChestReward> GetDrawableRewards()
    {
        return chest.Rewards.FindAll(r => !r.IsGivenOnce() || !GivenRewardIds.Contains(r.RewardId));
    }

    public void MarkRewardGiven(MysteryChestReward reward)
    {
        if (!GivenRewardIds.Contains(reward.RewardId))
        {
            GivenRewardIds.Add(reward.RewardId);
        }
    }

    /// <summary>
    /// Starts collecting again from no reward drawn; the chests in hand are kept.
    /// </summary>
    public void Restart()
    {
        GivenRewardIds.Clear();
        IsBigRewardGiven = false;
        SingletonComponent<MysteryChestManager>.Instance.Save();
    }
}
