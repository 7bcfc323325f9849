using System.Collections.Generic;
using com.calnero.managers.rewardManager;
using FluxCore;
using UnityEngine;

/// <summary>
/// Offers the boosters (collectible items whose use gives energy, or fills the needs that are low) when the player
/// lacks energy or a need: one OfferBoosterUI per booster, to use one the player has or buy one and use it.
/// </summary>
public class BoosterOfferPopUp : PopUpBase
{
    public class PopUpData : PopUpDataBase
    {
        public BoosterOfferType OfferType;
        /// <summary>
        /// Starts empty, so a Need offer given no ids matches nothing. Energy offers ignore this
        /// list.
        /// </summary>
        public List<int> NeedIds = new List<int>();
    }

    private const string PopUpName = "BoosterOfferPopUp";
    private const string OfferBoosterPrefab = "Prefabs/PopUpParts/BoosterOfferPopUp/OfferBooster";

    [SerializeField]
    private UIButton _closeButton;
    [SerializeField]
    private UIGrid _boosterGrid;

    public static void CreateEnergyOffer()
    {
        ManagerBase<PopUpManager>.Instance.CreatePopUp(PopUpName, new PopUpMeta
        {
            Data = new PopUpData {OfferType = BoosterOfferType.Energy}
        });
    }

    public static void CreateNeedOffer(List<int> needIds)
    {
        ManagerBase<PopUpManager>.Instance.CreatePopUp(PopUpName, new PopUpMeta
        {
            Data = new PopUpData {OfferType = BoosterOfferType.Need, NeedIds = needIds}
        });
    }

    protected override void Init()
    {
        base.Init();

        EventDelegate.Add(_closeButton.onClick, ClosePopUpAnimation);

        var data = popUpData as PopUpData;
        // Missing data, or data of another type, closes the pop-up at once.
        if (data == null)
        {
            LogManager.Instance.logError("PopUpData must be defined", LogPriority.Error, "BoosterOfferPopUp", "Init");
            DestroyPopup();
            return;
        }

        var boosters = ManagerBase<CollectibleItemManager>.Instance.FilterItems(item => IsOffered(item, data));
        // With nothing to offer, the pop-up is destroyed rather than shown empty.
        if (boosters.Count == 0)
        {
            LogManager.Instance.logWarning("No booster to offer for " + data.OfferType, LogPriority.Medium, "BoosterOfferPopUp", "Init");
            DestroyPopup();
            return;
        }

        foreach (var booster in boosters)
        {
            var boosterObject = Extensions.AddChild(_boosterGrid.gameObject, OfferBoosterPrefab);
            // Uses the OfferBoosterUI already on the prefab, or adds one if it has none.
            NGUITools.AddMissingComponent<OfferBoosterUI>(boosterObject).SetBoosterInfo(booster, data.OfferType, this);
        }

        _boosterGrid.Reposition();
    }

    private static bool IsOffered(CollectibleItem item, PopUpData data)
    {
        // An item with no use action can never be a booster.
        if (item.UseAction == null)
        {
            return false;
        }

        if (data.OfferType == BoosterOfferType.Energy)
        {
            // Any energy reward qualifies, whatever its amount.
            return item.UseAction.Rewards.Exists(r => r.Type == (int)RewardType.Energy);
        }

        // Reward types are stored as ints, so each is compared through a cast. SubType must be one
        // of the requested need ids.
        return item.UseAction.Rewards.Exists(r => r.Type == (int)RewardType.Need && data.NeedIds.Contains(r.SubType));
    }
}
