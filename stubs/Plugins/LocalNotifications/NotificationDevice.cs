// Stand-in for the device's local notifications (the Android and iOS notification plug-ins): nothing is shown here.
// The device records each notification it is asked to schedule, and forgets it when it is cancelled.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LocalNotifications
{
    public class DeviceNotification
    {
        public string Id;
        public string Title;
        public string Message;
        public DateTime FireTime;
        public bool Android;
        public bool Ios;
        public bool Sound;
    }

    public static class NotificationDevice
    {
        static readonly List<DeviceNotification> scheduled = new List<DeviceNotification>();

        public static IList<DeviceNotification> Scheduled
        {
            get { return scheduled.AsReadOnly(); }
        }

        // A notification of the same id replaces the one scheduled before.
        public static void Schedule(DeviceNotification notification)
        {
            scheduled.RemoveAll(n => n.Id == notification.Id);
            scheduled.Add(notification);
            Debug.Log("Notification scheduled: " + notification.Id + " at " + notification.FireTime.ToString("u") + " \"" + notification.Title + "\"");
        }

        public static void Cancel(string id)
        {
            scheduled.RemoveAll(n => n.Id == id);
        }

        public static void CancelAll()
        {
            scheduled.Clear();
        }
    }
}
