/*
 * Facebook reconnect entry, hidden in Start until the loader reactivates it; a click restarts the
 * Facebook connection with a callback that closes the friend popup.
 */
using FluxCore;
using FluxCore.Social;
using UnityEngine;

public class FriendFBReconnectUI : BaseUI
{
    public void FacebookConnectClicked()
    {
        SingletonComponent<LogManager>.Instance.logAction(1202020);
        VendorController.StartVendorConnection(VendorType.Facebook, false, () => gameObject.GetComponentInParent<FriendPopUp>().CloseButtonClicked());
    }

    private void Start()
    {
        Init();

        gameObject.SetActive(false);
    }
}
