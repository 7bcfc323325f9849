/*
 * Shows one mystery chest reward: its sprite, a value figure whose source depends on the reward
 * type, and a claimed marker. SetChestReward fills the widget and refreshes the marker. Once
 * Subscribe has registered with MysteryChestManager, every chest change event re-reads whether
 * this reward id has been given.
 */
using System;
using FluxCore;
using UnityEngine;

public class MysteryChestRewardUI : BaseUI, IMysteryChestSubscriber {
    [SerializeField] private GameObject _claimedIndicator;
    [SerializeField] private UISprite _rewardSprite;
    [SerializeField] private UITable _rewardValueTable;
    [SerializeField] private UISprite _rewardValueIcon;
    [SerializeField] private UILabel _rewardValue;
    
    private MysteryChestReward _chestReward;

    /// <summary>
    /// A non-null customSprite replaces the reward's own sprite.
    /// </summary>
    public void SetChestReward(MysteryChestReward chestReward, com.calnero.xml.SpritePath customSprite = null) {
        _chestReward = chestReward;

        if (_rewardSprite != null)
            ManagerBase<AtlasManager>.Instance.SetSprite(_rewardSprite, customSprite != null ? customSprite : _chestReward.RewardData.GetSpritePath());

        // The value icon is always assigned here, then hidden below for rewards that show a plain
        // amount.
        var valueIconSprite = new com.calnero.xml.SpritePath {
            AtlasName = "DropThumbnails",
            SpriteName = "reward_homevalue",
        };
        if (_rewardValueIcon != null)
            ManagerBase<AtlasManager>.Instance.SetSprite(_rewardValueIcon, valueIconSprite);

        // Amount-style rewards show their real value, wardrobe and tiled items show their price
        // converted to hard currency, and decorations show their home value. Any other type leaves
        // the label as it was.
        switch ((RewardType) _chestReward.RewardData.Type) {
            case RewardType.Coin:
            case RewardType.Cash:
            case RewardType.Experience:
            case RewardType.Energy:
            case RewardType.Collectible:
            case RewardType.Skill:
            case RewardType.Need:
                if (_rewardValueIcon != null)
                    _rewardValueIcon.gameObject.SetActive(false);
                if (_rewardValue != null)
                    _rewardValue.text = _chestReward.RewardData.GetRealValue().ToString();
                break;
            case RewardType.Dress:
            case RewardType.BodyPart:
            case RewardType.CustomSet:
                var customizableItem =
                    ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(
                        _chestReward.RewardData.SubType);
                _rewardValue.text = ManagerBase<InventoryManager>.Instance
                    .ConvertCurrency(customizableItem.ItemInfo.Price, CurrencyTypes.HardCurrency).Amount.ToString();
                break;
            case RewardType.Decoration:
                var decorationDetailsById = ManagerBase<StorageManager>.Instance.decorItemCollection
                    .GetDecorationDetailsById(_chestReward.RewardData.SubType);
                _rewardValue.text = decorationDetailsById.HomeValue.ToString(); 
                break;
            case RewardType.TiledItem:
                var tiledItem = ManagerBase<StorageManager>.Instance.tiledItemCollection
                    .GetTiledItemById(_chestReward.RewardData.SubType);
                _rewardValue.text = ManagerBase<InventoryManager>.Instance
                    .ConvertCurrency(tiledItem.ItemInfo.Price, CurrencyTypes.HardCurrency).Amount.ToString();
                break;
        }
        
        // Flags the table to lay out its children again after the label text has changed.
        if (_rewardValueTable != null)
            _rewardValueTable.repositionNow = true;
        Refresh();
    }

    /// <summary>
    /// Without an indicator there is nothing to update. Otherwise this reads _chestReward, so it
    /// must run after SetChestReward.
    /// </summary>
    private void Refresh() {
        if (_claimedIndicator == null)
            return;
        _claimedIndicator.gameObject.SetActive(FluxCore.SingletonComponent<MysteryChestManager>.Instance
            .GetActiveMysteryChestInfo().IsRewardGiven(_chestReward.RewardId));
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        // Releases the atlases used by the two sprites set in SetChestReward.
        ManagerBase<AtlasManager>.Instance.ReleaseAtlas(new Component[]{_rewardSprite, _rewardValueIcon});
    }
    
    public void Subscribe() {
        // If the manager is not active and ready at this point, the widget never receives change
        // events.
        if(MysteryChestManager.IsManagerActiveAndReady())
            FluxCore.SingletonComponent<MysteryChestManager>.Instance.AddDelegate(this);
    }

    public void CancelSubscription() {
        if(MysteryChestManager.IsManagerActiveAndReady())
            FluxCore.SingletonComponent<MysteryChestManager>.Instance.RemoveDelegate(this);
    }

    public void OnMysteryChestActivated(ActiveMysteryChestInfo mysteryChestInfo) {

    }

    public void OnMysteryChestExpired(ActiveMysteryChestInfo mysteryChestInfo) {
    }

    public void OnMysteryChestChanged(ActiveMysteryChestInfo mysteryChestInfo) {
        // Events that arrive before SetChestReward are ignored, because Refresh needs the reward
        // id.
        if (_chestReward != null) {
            Refresh();
        }
    }
}
