/*
 * Main screen for the active mystery chest, read from MysteryChestManager: it shows the name, the
 * featured big reward, the required rewards, a cash buy button and two countdowns. Opening claims
 * a waiting free chest first, opens one chest and shows its reward in a RewardSinglePopUp. That
 * popup is given ClaimBigReward as its callback, which grants the big reward when the manager has
 * one. The screen closes once the big reward and every unique reward are given. As an
 * IMysteryChestSubscriber it refreshes on chest changes and closes on expiry; Simulate is an
 * editor context-menu routine that opens chests repeatedly and logs how often each reward came up.
 */
using System.Collections.Generic;
using FluxCore;
using UnityEngine;
using com.calnero.sounds;
using com.calnero.managers.rewardManager;
using com.calnero.xml;

public class MysteryChestPopUp : PopUpBase, IMysteryChestSubscriber
{
    [SerializeField]
    private UIButton _closeButton;
    [SerializeField]
    private UIButton _openButton;
    [SerializeField]
    private UILabel _chestCountLabel;
    [SerializeField]
    private BuyButtonUI _buyButton;
    [SerializeField]
    private LocalizedLabelUI _chestNameLabel;
    [SerializeField]
    private TimeDifferenceUI _countdownLabel;
    [SerializeField]
    private TimeDifferenceUI _freechestCountdownLabel;
    [SerializeField]
    private MysteryChestRewardUI _mainReward;
    [SerializeField]
    private LocalizedLabelUI _mainRewardDescription;
    [SerializeField]
    private UIGrid _rewardGrid;
    [SerializeField]
    private UITweener _chestTweener;

    private ActiveMysteryChestInfo _activeMysteryChestInfo;
    /// <summary>
    /// Rewards left out of the main grid; they are shown only through the "more" button in
    /// MysteryChestMorePopUp.
    /// </summary>
    private List<MysteryChestReward> _unrequiredRewards;
    /// <summary>
    /// Cash price built in Init from chest.OpenWithCashAmount; it is checked and deducted in
    /// OnBuyClick.
    /// </summary>
    private Currency _buyPrice;

    private static SpritePath FeaturedItemSpritePath = new SpritePath
    {
        AtlasName = "MysteryChestPopUp",
        SpriteName = "FeaturedRewardImage"
    };

    /// <summary>
    /// Number of rounds Simulate runs.
    /// </summary>
    public int xTimes = 50;

    protected override void Init()
    {
        base.Init();

        EventDelegate.Add(_closeButton.onClick, ClosePopUpAnimation);

        _activeMysteryChestInfo = SingletonComponent<MysteryChestManager>.Instance.GetActiveMysteryChestInfo();
        var chest = _activeMysteryChestInfo.GetChest();
        _unrequiredRewards = chest.GetUnrequiredRewards();

        _chestNameLabel.SetLocalizationTextKey(chest.ChestName);
        _mainReward.SetChestReward(chest.GetBigReward(), FeaturedItemSpritePath);

        var rewardData = chest.GetBigReward().RewardData;
        var rewardText = SingletonComponent<RewardManager>.Instance.GetRewardName(rewardData);
        _mainRewardDescription.SetReplacementList("BigReward", rewardText);

        // Sets the open, buy and count visibility before the buttons are wired.
        Refresh();

        EventDelegate.Add(_openButton.onClick, OnOpenClick);

        _buyPrice = new Currency(CurrencyTypes.CASH, chest.OpenWithCashAmount);
        _buyButton.Initalize(_buyPrice, OnBuyClick);

        _countdownLabel.SetCountdown(chest.GetRemainingTime());
        // When the free-chest countdown ends, its parent container is hidden.
        _freechestCountdownLabel.SetCompleteCallback(() =>
        {
            _freechestCountdownLabel.transform.parent.gameObject.SetActive(false);
        });

        LoadRequiredRewards(chest.GetRequiredRewards());
        // The "more" entry is added after the required rewards, so it sits last in the grid, and
        // the grid is laid out again to include it.
        if (_unrequiredRewards.Count > 0)
        {
            var moreButtonContainer = Extensions.AddChild(_rewardGrid.gameObject, "Prefabs/PopUpParts/MysteryChestPopUp/MoreReward");
            var moreButton = NGUITools.AddMissingComponent<UIButton>(moreButtonContainer);
            EventDelegate.Add(moreButton.onClick, OnMoreClick);
            _rewardGrid.Reposition();
        }

        // Checked on opening too, so an already earned big reward is granted at once; if there is
        // none and the chest is finished, CloseIfCompleted closes the screen straight away.
        ClaimBigReward();
    }

    private void Refresh()
    {
        var chest = _activeMysteryChestInfo.GetChest();

        // A claimable free chest counts as one extra; for example, 2 owned plus a free one shows
        // "3".
        int chestCount = _activeMysteryChestInfo.ChestCount + (_activeMysteryChestInfo.CanClaimFreeChest ? 1 : 0);

        bool hasChest = chestCount > 0;

        _openButton.gameObject.SetActive(hasChest);

        if (hasChest)
        {
            _chestTweener.PlayForward();
        }
        else
        {
            // With no chest, the tween is stopped and its rotation reset to zero so the chest does
            // not rest at a tilted angle.
            _chestTweener.enabled = false;
            _chestTweener.transform.localEulerAngles = Vector3.zero;
        }

        _chestCountLabel.text = chestCount.ToString();
        _chestCountLabel.transform.parent.gameObject.SetActive(hasChest);
        // Buying is offered only when no chest is available and the chest allows cash purchase.
        _buyButton.gameObject.SetActive(!hasChest && chest.CanBuyWithCash());

        var remainingTime = SingletonComponent<MysteryChestManager>.Instance.GetRemainingFreeChestTime(chest.Id);

        _freechestCountdownLabel.transform.parent.gameObject.SetActive(remainingTime > 0);
        // activeInHierarchy is true only if the parent was just activated and its own ancestors
        // are active, so the countdown is set only when it is visible.
        if (_freechestCountdownLabel.gameObject.activeInHierarchy)
        {
            _freechestCountdownLabel.SetCountdown(remainingTime);
        }
    }

    private void LoadRequiredRewards(List<MysteryChestReward> requiredRewards)
    {
        foreach (var reward in requiredRewards)
        {
            var rewardItem = Extensions.AddChild(_rewardGrid.gameObject, "Prefabs/PopUpParts/MysteryChestPopUp/RewardItem");
            var rewardUI = NGUITools.AddMissingComponent<MysteryChestRewardUI>(rewardItem);
            rewardUI.SetChestReward(reward);
        }

        _rewardGrid.Reposition();
    }

    private void OnOpenClick()
    {
        // Claiming the free chest first means the following OpenChest uses it.
        if (_activeMysteryChestInfo.CanClaimFreeChest)
        {
            SingletonComponent<MysteryChestManager>.Instance.ClaimFreeChest(_activeMysteryChestInfo.ChestId);
        }

        var chestReward = SingletonComponent<MysteryChestManager>.Instance.OpenChest(_activeMysteryChestInfo.ChestId);
        // ClaimBigReward is handed to the reward popup as its callback, so the big-reward check
        // and a possible close follow the single reward.
        RewardSinglePopUp.Create(chestReward.RewardData, "ui.reward.singlepopup.title", 0, _activeMysteryChestInfo.GetChest().Id, ClaimBigReward);
    }

    private void ClaimBigReward()
    {
        // A null result means no big reward is given now; either branch ends in CloseIfCompleted.
        var bigReward = SingletonComponent<MysteryChestManager>.Instance.ClaimBigReward(_activeMysteryChestInfo.ChestId);

        if (bigReward != null)
        {
            RewardSinglePopUp.Create(bigReward.RewardData, "ui.reward.singlepopup.title", 0, _activeMysteryChestInfo.GetChest().Id, CloseIfCompleted);
        }
        else
        {
            CloseIfCompleted();
        }
    }

    private void CloseIfCompleted()
    {
        var completed = _activeMysteryChestInfo.IsBigRewardGiven && _activeMysteryChestInfo.IsAllUniqueRewardsGiven();
        if (completed)
        {
            ClosePopUpAnimation();
        }
    }

    private void OnBuyClick()
    {
        var chest = _activeMysteryChestInfo.GetChest();
        // Both guards return without any message; the price is deducted only after the currency
        // check passes.
        if (!chest.CanBuyWithCash())
        {
            return;
        }

        if (!ManagerBase<InventoryManager>.Instance.CheckCurrency(_buyPrice))
        {
            return;
        }

        ManagerBase<InventoryManager>.Instance.DecreaseInventoryItem(_buyPrice, reference: chest.Id);
        // Adds the purchased chest and then reuses the normal open flow, so buying opens it at
        // once.
        SingletonComponent<MysteryChestManager>.Instance.AddChest(_activeMysteryChestInfo.ChestId, 1);
        OnOpenClick();
    }

    private void OnMoreClick()
    {
        var data = new MysteryChestMorePopUp.PopUpData
        {
            Rewards = _unrequiredRewards
        };
        // The more-popup gets the same list instance, not a copy.
        ManagerBase<PopUpManager>.Instance.CreatePopUp("MysteryChestMorePopUp", new PopUpMeta {Data = data});
    }

    public void Subscribe()
    {
        SingletonComponent<MysteryChestManager>.Instance.AddDelegate(this);
    }

    public void CancelSubscription()
    {
        // Removal is skipped when the manager is not active and ready.
        if (MysteryChestManager.IsManagerActiveAndReady())
        {
            SingletonComponent<MysteryChestManager>.Instance.RemoveDelegate(this);
        }
    }

    /// <summary>
    /// Activation of a chest needs no change here.
    /// </summary>
    public void OnMysteryChestActivated(ActiveMysteryChestInfo mysteryChestInfo)
    {
    }

    public void OnMysteryChestExpired(ActiveMysteryChestInfo mysteryChestInfo)
    {
        ClosePopUpAnimation();
    }

    public void OnMysteryChestChanged(ActiveMysteryChestInfo mysteryChestInfo)
    {
        // Only the info and the visible states are updated; the reward grid is not rebuilt.
        _activeMysteryChestInfo = mysteryChestInfo;
        Refresh();
    }

    [ContextMenu("Simulate")]
    void Simulate()
    {
        var dict = new System.Collections.Generic.Dictionary<string, int>();
        var total = 0;

        var manager = SingletonComponent<MysteryChestManager>.Instance;
        
        // Each round opens chests until the big reward becomes ready and is not yet given, then
        // claims it and restarts the chest.
        for (int i = 0; i < xTimes; i++)
        {
            int local = 0;

            while (true)
            {
                local++;

                // Adds one chest with id 1 before each open so the loop never runs out of chests.
                manager.AddChest(1, 1);
                var reward = manager.OpenChest(_activeMysteryChestInfo.ChestId);

                var rewardText = SingletonComponent<RewardManager>.Instance.GetRewardName(reward.RewardData);
                // Regular rewards are counted under "name_value"; the big-reward claim is counted
                // under a key ending in "_#".
                var id = rewardText + "_" + reward.RewardData.Value;

                if (!dict.ContainsKey(id))
                {
                    dict.Add(id, 0);
                }
                dict[id]++;


                if (_activeMysteryChestInfo.IsBigRewardReady() && !_activeMysteryChestInfo.IsBigRewardGiven)
                {
                    var bigReward = manager.ClaimBigReward(_activeMysteryChestInfo.ChestId);

                    if (!dict.ContainsKey(rewardText+"_#"))
                    {
                        dict.Add(rewardText + "_#", 0);
                    }
                    dict[rewardText + "_#"]++;

                    manager.GetActiveMysteryChestInfo().Restart();

                    Debug.Log("***********== " + local);
                    total += local;
                    break;
                }
            }
        }

        var log = string.Empty;
        foreach (string key in dict.Keys)
        {
            log += key + " " + dict[key] + " -- ";
        }

        Debug.Log("*********** " + log);
        // Average number of opens per round; for example, 600 opens over 50 rounds logs 12.
        Debug.Log("*********** " + (float)total / (float)xTimes);

        // Restarts the chest so the simulation leaves it in a fresh state.
        manager.GetActiveMysteryChestInfo().Restart();
    }
}
