/*
 * Notifications are kept only when a loaded holder has texts for their key, so holders must be
 * added and read first. Kept entries whose fire time has passed are dropped when posting, not
 * posted. Automatic reminders are built at each posting from the holders' entries: each entry's
 * Type picks an information class registered through AddNotificationInformationType. The texts are
 * looked up again and translated only when a notification is posted, so a translator set after
 * adding still applies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using FluxCore;
using FluxCore.Adaptors;
using UnityEngine;

/// <summary>
/// Keeps the game's local notifications: each is added with its delay under an id (a later one of the same id replaces
/// it) and ended by that id. Once activated (the game is on screen), the kept notifications and the automatic
/// reminders are posted through the NotificationHandler when the game goes to the background, translated through
/// NotificationTranslator from the texts of the notification holders, and cleared when it comes back.
/// </summary>
public class NotificationManager : BaseManager<NotificationManager>
{
    /// <summary>
    /// Receives a text key and the flat (name, value) pairs from
    /// NotificationInformation.GetReplacements.
    /// </summary>
    public delegate string Translator(string key, params string[] replacementPairs);

    private class KeptNotification
    {
        public NotificationInformation Information;
        public DateTime FireTime;
        public NotificationPlatform Platform;
        public bool Sound;
    }

    /// <summary>
    /// Maps a NotificationText.Type to a NotificationInformation subclass; PostAll builds it
    /// through Activator with text.Key as the one argument, so each registered type needs a public
    /// constructor taking a single string, or Activator throws.
    /// </summary>
    private readonly Dictionary<string, Type> informationTypes = new Dictionary<string, Type>();
    /// <summary>
    /// Keyed by holder name; adding the same holder name again replaces its text list.
    /// </summary>
    private readonly Dictionary<string, List<NotificationText>> holders = new Dictionary<string, List<NotificationText>>();
    private readonly Dictionary<string, KeptNotification> notifications = new Dictionary<string, KeptNotification>();
    private NotificationHandler handler;
    private bool isActive;

    public Translator NotificationTranslator;

    protected override IEnumerator InitializeManager()
    {
        yield return null;
        // Holder collections are read asynchronously, so the manager is not ready until those
        // reads have finished.
        yield return new WaitWhile(IsWaitingAnyAsset);
        SetManagerReady();
    }

    public void AddNotificationInformationType(string typeName, Type informationType)
    {
        informationTypes[typeName] = informationType;
    }

    public void SetNotificationHandler(NotificationHandler notificationHandler)
    {
        handler = notificationHandler;
    }

    public void AddNotificationHolder(string holderName, string collectionName)
    {
        // The callback may run later; until it does, FindText cannot see this holder's texts and
        // AddNotification refuses their keys.
        ReadCollection<NotificationCollection>(collectionName, collection =>
        {
            if (collection == null)
            {
                SingletonComponent<LogManager>.Instance.logError("Notification holder " + holderName + " has no " + collectionName, LogPriority.Error, "NotificationManager", "AddNotificationHolder");
                return;
            }
            holders[holderName] = collection.Notifications;
        });
    }

    public void AddNotification(NotificationInformation information)
    {
        // The information's Key is used as the id, so a later notification with the same key
        // replaces this one.
        AddNotification(information, 0f, NotificationPlatform.AndroidAndIos, information.Key);
    }

    public void AddNotification(NotificationInformation information, float delaySeconds, NotificationPlatform platform, int subscribeKey, bool sound = true)
    {
        AddNotification(information, delaySeconds, platform, subscribeKey.ToString(), sound);
    }

    private void AddNotification(NotificationInformation information, float delaySeconds, NotificationPlatform platform, string id, bool sound = true)
    {
        // Post assumes FindText finds a text, so a notification without texts is never kept.
        if (FindText(information.Key) == null)
        {
            SingletonComponent<LogManager>.Instance.logWarning("No notification texts for " + information.Key, LogPriority.Low, "NotificationManager", "AddNotification");
            return;
        }
        // Fire times use server time, the same clock PostAll compares against. For example, a
        // delay of 600 fires ten minutes after this call.
        notifications[id] = new KeptNotification
        {
            Information = information,
            FireTime = Timestamp.GetServerDateTime().AddSeconds(delaySeconds),
            Platform = platform,
            Sound = sound
        };
    }

    public void EndNotification(string id, bool cancelPosted = false)
    {
        // Removing an unknown id does nothing; without cancelPosted, a copy already handed to the
        // device stays scheduled.
        notifications.Remove(id);
        if (cancelPosted && handler != null)
        {
            handler.Cancel(id);
        }
    }

    public void Activate()
    {
        isActive = true;
        if (handler != null)
        {
            // Clears anything posted at an earlier background or quit.
            handler.CancelAll();
        }
    }

    protected override void OnApplicationPause(bool pauseStatus)
    {
        base.OnApplicationPause(pauseStatus);
        // Before Activate, or with no handler, nothing is posted or cleared.
        if (!isActive || handler == null)
        {
            return;
        }
        if (pauseStatus)
        {
            PostAll();
        }
        else
        {
            handler.CancelAll();
        }
    }

    protected override void OnApplicationQuit()
    {
        base.OnApplicationQuit();
        if (isActive && handler != null)
        {
            PostAll();
        }
    }

    private void PostAll()
    {
        DateTime now = Timestamp.GetServerDateTime();
        // Passed ids are removed after the loop, because removing from a dictionary while
        // enumerating it throws.
        List<string> passed = new List<string>();
        foreach (KeyValuePair<string, KeptNotification> pair in notifications)
        {
            if (pair.Value.FireTime <= now)
            {
                passed.Add(pair.Key);
                continue;
            }
            Post(pair.Key, pair.Value.Information, pair.Value.FireTime, pair.Value.Platform, pair.Value.Sound);
        }
        foreach (string id in passed)
        {
            notifications.Remove(id);
        }

        // Reminders are not kept; they are rebuilt and posted at every background, with their key
        // as id. For example, Delay 3600 fires one hour after the game goes to the background.
        foreach (List<NotificationText> texts in holders.Values)
        {
            foreach (NotificationText text in PushNotificationHelper.Instance.GetAutoNotifications(texts))
            {
                Type informationType;
                if (!informationTypes.TryGetValue(text.Type, out informationType))
                {
                    SingletonComponent<LogManager>.Instance.logWarning("Unknown notification type " + text.Type, LogPriority.Low, "NotificationManager", "PostAll");
                    continue;
                }
                NotificationInformation information = (NotificationInformation)Activator.CreateInstance(informationType, text.Key);
                Post(text.Key, information, now.AddSeconds(text.Delay), NotificationPlatform.AndroidAndIos, true);
            }
        }
    }

    private void Post(string id, NotificationInformation information, DateTime fireTime, NotificationPlatform platform, bool sound)
    {
        NotificationText text = FindText(information.Key);
        string[] replacements = information.GetReplacements();
        handler.Post(id, Translate(text.Title, replacements), Translate(text.Message, replacements), fireTime, platform, sound);
    }

    private string Translate(string key, string[] replacements)
    {
        // With no translator, the raw text keys are posted.
        return NotificationTranslator != null ? NotificationTranslator(key, replacements) : key;
    }

    private NotificationText FindText(string key)
    {
        // The first holder with the key wins, in the dictionary's enumeration order.
        foreach (List<NotificationText> texts in holders.Values)
        {
            NotificationText text = texts.Find(t => t.Key == key);
            if (text != null)
            {
                return text;
            }
        }
        return null;
    }
}
