using System;

namespace FluxCore
{
    /// <summary>
    /// Tells the game when the server has closed this session because the player signed in on another device.
    /// </summary>
    public static class FluxSessionManager
    {
        public static event Action onMultipleSession;

        public static void NotifyMultipleSession()
        {
            SingletonComponent<LogManager>.Instance.logWarning("The session was opened on another device", LogPriority.High, "FluxSessionManager", "NotifyMultipleSession");
            if (onMultipleSession != null)
            {
                onMultipleSession();
            }
        }
    }
}
