/*
 * Links the wheel-of-fortune game to app services: currency checks and spending go through
 * InventoryManager, and rewards go through a pop-up with coin tracing. Settings come from
 * MiniGameManager. Subscribe registers the gateway with LevelManager; each LevelRefreshed
 * reapplies SetActive and raises SettingChange only when it reports an update, which SpinBuyButton
 * listens for. Offer, result and sound members do nothing.
 */
using System;
using MiniGames;
using MiniGames.WheelOfFortune;
using FluxCore;
using com.calnero.xml;
using com.calnero.managers.rewardManager;
using com.calnero.tracer;

public class WheelOfFortuneGateway : BaseUI, IMiniGameGateway<ISettingGroup, IMiniGameScore>, 
    ILevelSubscriber, IWheelOfFortuneGateway
{
    public event Action SettingChange;
    public bool haveOffer { get { return false; } }

    public bool CheckCurrency(object price)
    {
        // A price that is not a Currency becomes null before the inventory check.
        var currency = price as Currency;
        return InventoryManager.Instance.CheckCurrency(currency);
    }

    public void GiveReward(object reward)
    {
        var rewardObj = reward as RewardData;
        RewardSinglePopUp.Create(rewardObj, "ui.spin.reward.title", 1106020, 0,
            () => { LogManager.Instance.logAction(1106030); });

        if (rewardObj.Type == (int)RewardType.Coin)
        {
            TaskTraceService.Instance.DataInputForActiveTask(TaskTypes.GameGainCoin,
                    new string[]
                    {
                        "Target", rewardObj.Value.ToString(), "SourceName", Minigame.WheelOfFortune.GetKey()
                    });
        }
    }

	public ISettingGroup LoadSettings()
	{
		var setting = MiniGameManager.Instance.GetSettings<SpinSettingGroup>(Minigame.WheelOfFortune);
        // Chooses the active setting before the group is handed to the game.
        setting.SetActive();
        return setting;
	}

    public void OfferResponse(bool isAccepted) { }

    public void OnGameResult(IMiniGameScore result) { /*useless*/ }

    public bool UseCurreny(object price)
    {
        var currency = price as Currency;
        InventoryManager.Instance.DecreaseInventoryItem(currency, 1106015);
        // Always returns true and does not check the balance here; CheckCurrency is the separate
        // check.
        return true;
    }

    public void CancelSubscription()
    {
        // Removes the delegate only while LevelManager is active, so this can be called whichever
        // manager is torn down first.
        if(LevelManager.IsManagerActive()) {
            LevelManager.Instance.RemoveDelegate(this);
        }
    }
    
    public void LevelRefreshed(string prefName = "", int oldValue = 0, int newValue = 0)
    {
        var activeGroup = WheelOfFortuneController.settings as SpinSettingGroup;
        // The level parameters are ignored; the refresh depends only on what SetActive reports for
        // the controller's current group.
        bool updated = activeGroup.SetActive();
        if(updated && SettingChange != null)
        {
            SettingChange();
        }
    }

    public void PlaySound(string soundId) { }

    public void Subscribe()
    {
        LevelManager.Instance.AddDelegate(this);
    }
}
