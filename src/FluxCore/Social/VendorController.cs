using System;

namespace FluxCore.Social
{
    /// <summary>
    /// Connects the player's game to a vendor account (a social network sign-in) and hands the outcome of each
    /// sign-in to the game's VendorHandler.
    /// </summary>
    public class VendorController : ISocialApiListener
    {
        private readonly VendorHandler handler;

        public VendorController(VendorHandler handler)
        {
            this.handler = handler;
        }

        // Signs in to the vendor (isSwitch: to switch to the account's game rather than merge this one into it);
        // onFinished runs once the sign-in has ended, whatever its outcome.
        public static void StartVendorConnection(VendorType vendorType, bool isSwitch, Action onFinished)
        {
            SingletonComponent<SocialApiManager>.Instance.Login(vendorType, isSwitch, success =>
            {
                if (onFinished != null)
                {
                    onFinished();
                }
            });
        }

        public void LoginFinished(SocialApi socialApi, bool isSwitch, bool success, string error)
        {
            if (success)
            {
                handler.VendorConnected(socialApi);
            }
            else
            {
                handler.VendorConnectionFailed(socialApi, error);
            }
        }
    }
}
