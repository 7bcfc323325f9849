using System;
using LocalNotifications;

/// <summary>
/// The game's bridge from the NotificationManager to the device's local notifications: posts, cancels and clears them.
/// </summary>
public class NotificationHandler
{
    public void Post(string id, string title, string message, DateTime fireTime, NotificationPlatform platform, bool sound)
    {
        NotificationDevice.Schedule(new DeviceNotification
        {
            Id = id,
            Title = title,
            Message = message,
            FireTime = fireTime,
            Android = (platform & NotificationPlatform.Android) != 0,
            Ios = (platform & NotificationPlatform.iOS) != 0,
            Sound = sound
        });
    }

    public void Cancel(string id)
    {
        NotificationDevice.Cancel(id);
    }

    public void CancelAll()
    {
        NotificationDevice.CancelAll();
    }
}
