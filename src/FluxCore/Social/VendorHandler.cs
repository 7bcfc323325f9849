namespace FluxCore.Social
{
    /// <summary>
    /// What the game does once a vendor sign-in ends: on success the friend list is read again (the server links
    /// the account's friends to their players); a failure is logged, and the friend screens keep showing the
    /// connect button.
    /// </summary>
    public class VendorHandler
    {
        public void VendorConnected(SocialApi socialApi)
        {
            SingletonComponent<LogManager>.Instance.log(socialApi.Type + " connected as " + socialApi.VendorUserId, LogPriority.Medium, "VendorHandler", "VendorConnected");
            SingletonComponent<FriendManager>.Instance.UpdateFriendDetails(null);
        }

        public void VendorConnectionFailed(SocialApi socialApi, string error)
        {
            SingletonComponent<LogManager>.Instance.logWarning(socialApi.Type + " not connected: " + error, LogPriority.Medium, "VendorHandler", "VendorConnectionFailed");
        }
    }
}
