using System.Collections.Generic;

/// <summary>
/// The automatic reminders: the notification holders' entries that have a Delay. When posting is available, they are
/// posted as the game goes to the background (NotificationManager), each its Delay later.
/// </summary>
public class PushNotificationHelper
{
    private static PushNotificationHelper instance;

    public static PushNotificationHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PushNotificationHelper();
            }
            return instance;
        }
    }

    public bool IsPostAvailable { get; private set; }

    public void SetPostAvailable(bool available)
    {
        IsPostAvailable = available;
    }

    public List<NotificationText> GetAutoNotifications(IEnumerable<NotificationText> texts)
    {
        List<NotificationText> autoNotifications = new List<NotificationText>();
        if (!IsPostAvailable)
        {
            return autoNotifications;
        }
        foreach (NotificationText text in texts)
        {
            if (text.Delay > 0)
            {
                autoNotifications.Add(text);
            }
        }
        return autoNotifications;
    }
}
