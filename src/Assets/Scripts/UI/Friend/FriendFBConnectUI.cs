/*
 * Facebook connect entry: Start shows the FacebookConnectReward setting as +N and hides the entry
 * until the loader reactivates it; a click starts the Facebook connection with a callback that
 * closes the friend popup.
 */
using FluxCore;
using FluxCore.Social;
using UnityEngine;

public class FriendFBConnectUI : BaseUI
{
    private int fbConnectReward = 20;
    public UILabel rewardLabel;

    public void FacebookConnectClicked()
    {
        SingletonComponent<LogManager>.Instance.logAction(1202010);
        VendorController.StartVendorConnection(VendorType.Facebook, false, () => gameObject.GetComponentInParent<FriendPopUp>().CloseButtonClicked());
    }

    private void Start()
    {
        Init();
        fbConnectReward = ManagerBase<GameManager>.Instance.GetGameSettingInt("FacebookConnectReward");
        if (rewardLabel != null)
        {
            rewardLabel.text = "+" + fbConnectReward;
        }
        gameObject.SetActive(false);
    }
}
