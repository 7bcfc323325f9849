/*
 * Drives the button for the active mystery chest: a countdown, the number of chests that can be
 * opened, a tween and shine while any are available, and the chest popup on click. Its display
 * comes from _activeMysteryChestInfo, which is set in Init and replaced by the manager's activated
 * and changed events. Refresh recomputes everything from it, hiding the button once the big reward
 * and all unique rewards are given. While the free chest is still on its timer, a local
 * notification is scheduled for when it becomes claimable.
 */
using com.calnero.xml;
using FluxCore;
using UnityEngine;

public class MysteryChestButton : BaseUI, IMysteryChestSubscriber {
    
    [SerializeField] private TimeDifferenceUI _countdownUi;
    [SerializeField] private UILabel _countLabel;
    [SerializeField] private UITweener _chestTweener;
    [SerializeField] private ShineUI shineUI;
    
    private ActiveMysteryChestInfo _activeMysteryChestInfo;
    private NotificationInformationGeneral _freeChestNotification;

    protected override void Init() {
        base.Init();
        EventDelegate.Add(gameObject.GetComponent<UIButton>().onClick, OnButtonClick);
        var activeMysteryChestInfo = SingletonComponent<MysteryChestManager>.Instance.GetActiveMysteryChestInfo();
        // With no active chest the button hides itself and skips the rest of the setup.
        if (activeMysteryChestInfo == null) {
            gameObject.SetActive(false);
            return;
        }

        OnMysteryChestActivated(SingletonComponent<MysteryChestManager>.Instance.GetActiveMysteryChestInfo());
    }

    public void Subscribe() {
        SingletonComponent<MysteryChestManager>.Instance.AddDelegate(this);
    }

    public void CancelSubscription() {
        if(MysteryChestManager.IsManagerActiveAndReady())
            SingletonComponent<MysteryChestManager>.Instance.RemoveDelegate(this);
    }

    public void OnMysteryChestActivated(ActiveMysteryChestInfo mysteryChestInfo) {
        _activeMysteryChestInfo = mysteryChestInfo;
        gameObject.SetActive(true);
        _countdownUi.SetCountdown(_activeMysteryChestInfo.GetChest().GetRemainingTime(), 1f);
        Refresh();
    }

    public void OnMysteryChestExpired(ActiveMysteryChestInfo mysteryChestInfo) {

        // Expiry events for a different chest are ignored.
        if (_activeMysteryChestInfo.ChestId != mysteryChestInfo.ChestId) return;
        
        _activeMysteryChestInfo = null;
        gameObject.SetActive(false);
    }

    public void OnMysteryChestChanged(ActiveMysteryChestInfo mysteryChestInfo) {
        _activeMysteryChestInfo = mysteryChestInfo;
        Refresh();
    }

    private void Refresh() {
        // A claimable free chest counts as one extra, so 2 stored chests plus a free one show 3.
        var chestCount = _activeMysteryChestInfo.ChestCount + (_activeMysteryChestInfo.CanClaimFreeChest ? 1 : 0);
        
        _countLabel.text = chestCount.ToString();
        _countLabel.transform.parent.gameObject.SetActive(chestCount > 0);

        var hasChest = chestCount > 0;
        
        if (hasChest) {
            _chestTweener.PlayForward();
        }
        else {
            // Disabling the tween and zeroing the rotation leaves the icon at rest.
            _chestTweener.enabled = false;
            _chestTweener.transform.localEulerAngles = Vector3.zero;
        }

        // shineStarted keeps StartShine from being restarted on every refresh while chests remain.
        if (hasChest && !shineStarted) {
            shineStarted = true;
            shineUI.StartShine(-1);
        }
        else if (!hasChest) {
            shineStarted = false;
            shineUI.StopShine();    
        }
        
        var isChestCompleted = _activeMysteryChestInfo.IsBigRewardGiven &&
                               _activeMysteryChestInfo.IsAllUniqueRewardsGiven();

        if (isChestCompleted) {
            gameObject.SetActive(false);
        }
        else {
            gameObject.SetActive(true);
            UpdateNotification();
        }
    }

    private void OnButtonClick() {
        ManagerBase<PopUpManager>.Instance.CreatePopUp("MysteryChestPopUp");
    }

    private bool shineStarted = false;

    private void UpdateNotification() {
        // Nothing is scheduled when the chest has no free-chest timer or the free chest can
        // already be claimed.
        if (_activeMysteryChestInfo == null 
            || !_activeMysteryChestInfo.GetChest().HaveFreeChestTimer()
            || _activeMysteryChestInfo.CanClaimFreeChest) {
            return;
        }

        if (_freeChestNotification == null) {
            _freeChestNotification = new NotificationInformationGeneral("Ingame_MysteryChest_Free");
        }
        
        var remainingFreeChestTime = SingletonComponent<MysteryChestManager>.Instance.GetRemainingFreeChestTime(_activeMysteryChestInfo.ChestId);
        var chestRemainingTime = _activeMysteryChestInfo.GetChest().GetRemainingTime();

        // A remaining time of 0, or one beyond the chest's own remaining time, is skipped, since
        // the chest would end first.
        if (remainingFreeChestTime == 0 || remainingFreeChestTime > chestRemainingTime) {
            return;
        }
        
        SingletonComponent<NotificationManager>.Instance.AddNotification(_freeChestNotification, remainingFreeChestTime, NotificationPlatform.AndroidAndIos, Constants.NOTIFICATION_SUBSCRIBE_KEY_MYSTERYCHEST_FREE);
    }
}
