using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using FluxCore;
using FluxCore.Adaptors;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Runs the mystery chest event of the MysteryChests collection that is on now. The player collects chests (bought,
/// added by the game, or one free each time the free chest's TimeManager entry ends) and opens them: each opening
/// draws one of the chest's rewards, and once all the required ones are drawn the big reward can be claimed. The
/// rewards are given through the RewardManager by the screen that shows them. The player's state is kept in PlayerPrefs.
/// </summary>
public class MysteryChestManager : BaseManager<MysteryChestManager>, ITimeRegister
{
    private const string ActiveChestKey = "MysteryChest.Active";
    private const string FreeChestTimerKey = "FreeChest_";

    private List<MysteryChestInfo> chests = new List<MysteryChestInfo>();
    private ActiveMysteryChestInfo activeMysteryChestInfo;

    public static bool IsManagerActiveAndReady()
    {
        return IsManagerActive() && Instance.IsReady();
    }

    protected override IEnumerator InitializeManager()
    {
        ReadCollection<MysteryChestCollection>("MysteryChests", collection =>
        {
            if (collection != null)
            {
                chests = collection.MysteryChests;
            }
        });
        yield return new WaitWhile(IsWaitingAnyAsset);
        yield return StartCoroutine(TimeManager.WaitForActivation());

        SingletonComponent<TimeManager>.Instance.reboundAllTimeEntries(gameObject);
        LoadActiveChest();
        SetManagerReady();

        StartCoroutine(WatchChestEvents());
    }

    public ActiveMysteryChestInfo GetActiveMysteryChestInfo()
    {
        return activeMysteryChestInfo;
    }

    public void AddChest(int chestId, int count)
    {
        ActiveMysteryChestInfo info = GetActiveInfo(chestId, "AddChest");
        if (info == null || count <= 0)
        {
            return;
        }

        info.ChestCount += count;
        SaveAndNotifyChanged();
    }

    /// <summary>
    /// Opens one of the player's chests: draws one of the rewards that can still be drawn, by their weights. Null when
    /// the player has no chest.
    /// </summary>
    public MysteryChestReward OpenChest(int chestId)
    {
        ActiveMysteryChestInfo info = GetActiveInfo(chestId, "OpenChest");
        if (info == null)
        {
            return null;
        }
        if (info.ChestCount <= 0)
        {
            SingletonComponent<LogManager>.Instance.logWarning("No mystery chest to open", LogPriority.Medium, "MysteryChestManager", "OpenChest");
            return null;
        }

        MysteryChestReward reward = DrawReward(info.GetDrawableRewards());
        if (reward == null)
        {
            SingletonComponent<LogManager>.Instance.logError("Mystery chest " + chestId + " has no reward left to draw", LogPriority.High, "MysteryChestManager", "OpenChest");
            return null;
        }

        info.ChestCount--;
        info.MarkRewardGiven(reward);
        SingletonComponent<LogManager>.Instance.log("Mystery chest " + chestId + " opened: reward " + reward.RewardId, LogPriority.Low, "MysteryChestManager", "OpenChest");
        SaveAndNotifyChanged();
        return reward;
    }

    /// <summary>
    /// Gives the player the free chest if its timer has ended, and starts the timer again. Refused while it runs.
    /// </summary>
    public bool ClaimFreeChest(int chestId)
    {
        ActiveMysteryChestInfo info = GetActiveInfo(chestId, "ClaimFreeChest");
        if (info == null)
        {
            return false;
        }
        if (!info.CanClaimFreeChest)
        {
            SingletonComponent<LogManager>.Instance.logWarning("The free mystery chest is not ready, " + GetRemainingFreeChestTime(chestId) + " seconds left", LogPriority.Medium, "MysteryChestManager", "ClaimFreeChest");
            return false;
        }

        SingletonComponent<TimeManager>.Instance.startTimeEntry(gameObject, FreeChestTimerKey + chestId, info.GetChest().FreeChestHours * 3600f);
        info.ChestCount++;
        SaveAndNotifyChanged();
        return true;
    }

    /// <summary>
    /// The big reward, once every required reward has been drawn and it was not given yet; otherwise null.
    /// </summary>
    public MysteryChestReward ClaimBigReward(int chestId)
    {
        ActiveMysteryChestInfo info = GetActiveInfo(chestId, "ClaimBigReward");
        if (info == null || info.IsBigRewardGiven || !info.IsBigRewardReady())
        {
            return null;
        }

        info.IsBigRewardGiven = true;
        SaveAndNotifyChanged();
        return info.GetChest().GetBigReward();
    }

    /// <summary>
    /// Seconds until the free chest can be claimed; 0 when it can be now.
    /// </summary>
    public float GetRemainingFreeChestTime(int chestId)
    {
        ActiveTimeEntry entry = SingletonComponent<TimeManager>.Instance.getActiveEntry(gameObject, FreeChestTimerKey + chestId);
        return entry != null ? (float)entry.GetSecondsToFinish() : 0f;
    }

    public void onTimeFinish(string clientObjectKey, int callTimes = 1)
    {
        if (activeMysteryChestInfo != null && clientObjectKey == FreeChestTimerKey + activeMysteryChestInfo.ChestId)
        {
            NotifySubscribers(s => s.OnMysteryChestChanged(activeMysteryChestInfo));
        }
    }

    private ActiveMysteryChestInfo GetActiveInfo(int chestId, string method)
    {
        if (activeMysteryChestInfo == null || activeMysteryChestInfo.ChestId != chestId)
        {
            SingletonComponent<LogManager>.Instance.logWarning("Mystery chest " + chestId + " is not active", LogPriority.Medium, "MysteryChestManager", method);
            return null;
        }
        return activeMysteryChestInfo;
    }

    private static MysteryChestReward DrawReward(List<MysteryChestReward> rewards)
    {
        int totalWeight = 0;
        foreach (MysteryChestReward reward in rewards)
        {
            totalWeight += Mathf.Max(0, reward.Weight);
        }
        if (totalWeight <= 0)
        {
            return rewards.Count > 0 ? rewards[Random.Range(0, rewards.Count)] : null;
        }

        int roll = Random.Range(0, totalWeight);
        foreach (MysteryChestReward reward in rewards)
        {
            roll -= Mathf.Max(0, reward.Weight);
            if (roll < 0)
            {
                return reward;
            }
        }
        return rewards[rewards.Count - 1];
    }

    private MysteryChestInfo FindActiveChest()
    {
        return chests.Find(c => c.IsActive(Timestamp.GetServerUtcDateTime()));
    }

    private void LoadActiveChest()
    {
        MysteryChestInfo chest = FindActiveChest();
        if (chest == null)
        {
            return;
        }

        ActiveMysteryChestInfo saved = null;
        string json = PlayerPrefs.GetString(ActiveChestKey, string.Empty);
        if (!string.IsNullOrEmpty(json))
        {
            try
            {
                saved = JsonConvert.DeserializeObject<ActiveMysteryChestInfo>(json);
            }
            catch (JsonException e)
            {
                SingletonComponent<LogManager>.Instance.logError("Saved mystery chest cannot be read: " + e.Message, LogPriority.High, "MysteryChestManager", "LoadActiveChest");
            }
        }

        if (saved != null && saved.ChestId == chest.Id)
        {
            saved.SetChest(chest);
            activeMysteryChestInfo = saved;
        }
        else
        {
            activeMysteryChestInfo = new ActiveMysteryChestInfo(chest);
        }
    }

    // Ends the running event when its time is over and starts the next one that is on.
    private IEnumerator WatchChestEvents()
    {
        while (true)
        {
            if (activeMysteryChestInfo != null && activeMysteryChestInfo.GetChest().GetRemainingTime() <= 0.0)
            {
                ActiveMysteryChestInfo expired = activeMysteryChestInfo;
                activeMysteryChestInfo = null;
                SingletonComponent<TimeManager>.Instance.deleteTimeEntry(ActiveTimeEntry.CreateSubscribeKey(gameObject.name, FreeChestTimerKey + expired.ChestId));
                PlayerPrefs.DeleteKey(ActiveChestKey);
                SingletonComponent<LogManager>.Instance.log("Mystery chest " + expired.ChestId + " expired", LogPriority.Medium, "MysteryChestManager", "WatchChestEvents");
                NotifySubscribers(s => s.OnMysteryChestExpired(expired));
            }

            if (activeMysteryChestInfo == null)
            {
                LoadActiveChest();
                if (activeMysteryChestInfo != null)
                {
                    Save();
                    NotifySubscribers(s => s.OnMysteryChestActivated(activeMysteryChestInfo));
                }
            }

            yield return new WaitForSeconds(1f);
        }
    }

    private void SaveAndNotifyChanged()
    {
        Save();
        NotifySubscribers(s => s.OnMysteryChestChanged(activeMysteryChestInfo));
    }

    private void NotifySubscribers(System.Action<IMysteryChestSubscriber> notify)
    {
        foreach (ISubscriber subscriber in subscriberList.ToArray())
        {
            IMysteryChestSubscriber chestSubscriber = subscriber as IMysteryChestSubscriber;
            if (chestSubscriber != null)
            {
                notify(chestSubscriber);
            }
        }
    }

    protected override void SaveFluxData(bool isImmediate)
    {
        if (activeMysteryChestInfo == null)
        {
            return;
        }
        PlayerPrefs.SetString(ActiveChestKey, JsonConvert.SerializeObject(activeMysteryChestInfo));
        PlayerPrefs.Save();
    }
}
