using System;

/// <summary>
/// The devices a local notification is posted on.
/// </summary>
[Flags]
public enum NotificationPlatform
{
    Android = 1,
    iOS = 2,
    AndroidAndIos = Android | iOS
}
