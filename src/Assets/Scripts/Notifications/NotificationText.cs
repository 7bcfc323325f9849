using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The texts of one kind of notification, read from a notification holder's XML: its Key, the localization keys of its
/// Title and Message, and the name of its information type. An entry with a Delay (seconds) is an automatic
/// reminder, posted by PushNotificationHelper when the game goes to the background.
/// </summary>
public class NotificationText
{
    [XmlAttribute]
    public string Key;
    /// <summary>
    /// XmlSerializer leaves the field initializer when the attribute is absent, so an entry without
    /// Type is general.
    /// </summary>
    [XmlAttribute]
    public string Type = "NotificationInformationGeneral";
    [XmlAttribute]
    public string Title;
    [XmlAttribute]
    public string Message;
    /// <summary>
    /// Without the attribute, Delay is 0.
    /// </summary>
    [XmlAttribute]
    public int Delay;
}

/// <summary>
/// The root element is NotificationCollection, and each Notification child becomes one entry.
/// </summary>
[XmlRoot("NotificationCollection")]
public class NotificationCollection
{
    [XmlElement("Notification")]
    public List<NotificationText> Notifications = new List<NotificationText>();
}
