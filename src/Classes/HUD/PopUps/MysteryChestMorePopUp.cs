/*
 * Lists the extra chest rewards passed in its PopUpData. Init wires the close button, then adds
 * one RewardItem prefab per reward into the grid and lays the grid out once. Missing data is
 * logged and the popup is destroyed.
 */
using System.Collections.Generic;
using FluxCore;
using UnityEngine;

public class MysteryChestMorePopUp : PopUpBase
{
    public class PopUpData : PopUpDataBase
    {
        public List<MysteryChestReward> Rewards;
    }
    
    [SerializeField]
    private UIButton _closeButton;
    [SerializeField]
    private UIGrid _rewardGrid;

    protected override void Init()
    {
        base.Init();
        
        EventDelegate.Add(_closeButton.onClick, ClosePopUpAnimation);

        var data = popUpData as PopUpData;

        if (data == null)
        {
            LogManager.Instance.logError("PopUpData must be defined", LogPriority.Error, "MysteryChestMorePopUp", "Init");
            DestroyPopup();
            return;
        }

        foreach (MysteryChestReward reward in data.Rewards)
        {
            AddRewardItem(reward);
        }
        
        // Called once after all items are added, so the layout is computed a single time.
        _rewardGrid.Reposition();
    }

    private void AddRewardItem(MysteryChestReward reward)
    {
        var rewardItem = Extensions.AddChild(_rewardGrid.gameObject, "Prefabs/PopUpParts/MysteryChestPopUp/RewardItem");
        var rewardUI = NGUITools.AddMissingComponent<MysteryChestRewardUI>(rewardItem);
        rewardUI.SetChestReward(reward);
    }
}
