/*
 * Checks local notifications end to end: the manager is set up with information types, a handler,
 * a marking translator and a holder, waits for activation, and posts its kept notifications to
 * NotificationDevice when the engine loop pauses. Unpausing clears what was posted. Two tests go
 * through the full GameStart boot instead and check the real translated texts and the automatic
 * reminders that follow the loading screen's end.
 */
using System;
using System.IO;
using System.Linq;
using FluxCore;
using LocalNotifications;
using UnityEngine;
using Xunit;

public class NotificationTests
{
    public NotificationTests()
    {
        // Each test gets its own data folder, an empty device schedule and automatic reminders
        // switched off, so nothing posted by an earlier test leaks in.
        EngineLoop.Reset();
        Application.SetDataFolder(Path.Combine(Path.GetTempPath(), "notification-" + Guid.NewGuid().ToString("N")));
        NotificationDevice.CancelAll();
        PushNotificationHelper.Instance.SetPostAvailable(false);
    }

    // As InitializeManagers sets it up, with a translator that marks what it translated.
    private static NotificationManager StartNotifications()
    {
        AssetBundleManager.Instance.SetSourceTypes(ServerSourceAddress.Rel, XmlSourceType.Bundle, "");
        NotificationManager manager = NotificationManager.Instance;
        manager.AddNotificationInformationType("NotificationInformationGeneral", typeof(NotificationInformationGeneral));
        manager.AddNotificationInformationType("NotificationInformationWheelOfFortune", typeof(NotificationInformationWheelOfFortune));
        manager.SetNotificationHandler(new NotificationHandler());
        // Titles come out as "T(key)" followed by the pair values, so a test can see which key was
        // translated.
        manager.NotificationTranslator = (key, pairs) => "T(" + key + ")" + string.Concat(pairs);
        manager.AddNotificationHolder("Generic", "NotificationData");
        bool ready = false;
        manager.StartCoroutine(NotificationManager.WaitForActivation(() => ready = true));
        // Activation is awaited for at most 50 frames.
        Assert.True(EngineLoop.RunUntil(() => ready, 50));
        return manager;
    }

    [Fact]
    public void AKeptNotificationIsPostedInTheBackgroundAndClearedOnReturn()
    {
        NotificationManager manager = StartNotifications();
        manager.AddNotification(new NotificationInformationGeneral("Ingame_NeedLow"), 600f, NotificationPlatform.AndroidAndIos, 10);
        manager.Activate();

        // Pausing the loop posts the kept notification; the int id 10 shows up as the string "10",
        // and AndroidAndIos sets both platform flags.
        EngineLoop.Pause(true);

        DeviceNotification posted = Assert.Single(NotificationDevice.Scheduled);
        Assert.Equal("10", posted.Id);
        Assert.Equal("T(notification.needlow.title)", posted.Title);
        Assert.True(posted.Android && posted.Ios);

        EngineLoop.Pause(false);
        // Unpausing removes the posted notification from the device.
        Assert.Empty(NotificationDevice.Scheduled);
    }

    [Fact]
    public void NothingIsPostedBeforeActivationNorAfterItEnds()
    {
        NotificationManager manager = StartNotifications();
        manager.AddNotification(new NotificationInformationGeneral("Ingame_SkillItem_Usable"), 60f, NotificationPlatform.iOS | NotificationPlatform.Android, 13, false);

        EngineLoop.Pause(true);
        // Before Activate nothing is posted, even though a notification was added.
        Assert.Empty(NotificationDevice.Scheduled);
        EngineLoop.Pause(false);

        manager.Activate();
        // Ending notification 13 after activation leaves nothing to post.
        manager.EndNotification(13.ToString(), true);
        EngineLoop.Pause(true);
        Assert.Empty(NotificationDevice.Scheduled);
    }

    [Fact]
    public void AutomaticRemindersArePostedOnlyWhenAvailable()
    {
        NotificationManager manager = StartNotifications();
        manager.Activate();
        PushNotificationHelper.Instance.SetPostAvailable(true);

        EngineLoop.Pause(true);

        // With posting available, exactly the two automatic reminders are posted; their ids are
        // compared in sorted order.
        Assert.Equal(new[] { "Auto_ComeBack", "Auto_WheelOfFortune" }, NotificationDevice.Scheduled.Select(n => n.Id).OrderBy(i => i));
        // The wheel reminder's title holds the wheel's name key as it passed through the marking
        // translator.
        Assert.Contains("minigame.wheeloffortune.name", NotificationDevice.Scheduled.First(n => n.Id == "Auto_WheelOfFortune").Title);
    }

    [Fact]
    public void TheLoadingScreensEndActivatesTheNotificationsWithTheAutomaticOnesTheSettingsAllow()
    {
        GameStart.Boot(GameStart.NewDataFolder());
        LoadingScreenUI loading = GameStart.LoadingScreen();

        // going home from the first dress-up, through the loading screen
        HouseManager.Instance.ChangeRoom(string.Empty);
        // Changing to the empty room name leads to the "3DRoom" scene while the loading screen is
        // still up and the scene change is still flagged.
        Assert.True(EngineLoop.RunUntil(() => GameManager.IsActiveScene("3DRoom"), 100));
        Assert.True(loading != null && GameManager.Instance.IsSceneChanging);
        // The loading screen compares equal to null once Unity has destroyed it, and by then the
        // scene change has ended.
        Assert.True(EngineLoop.RunUntil(() => loading == null, 100));
        Assert.False(GameManager.Instance.IsSceneChanging);

        EngineLoop.Pause(true);

        Assert.Contains(NotificationDevice.Scheduled, n => n.Id == "Auto_ComeBack");
    }

    [Fact]
    public void ANotificationWithoutTextsIsNotKept()
    {
        NotificationManager manager = StartNotifications();
        manager.Activate();
        manager.AddNotification(new NotificationInformationGeneral("Ingame_Unknown"), 60f, NotificationPlatform.Android, 20);

        EngineLoop.Pause(true);

        // "Ingame_Unknown" has no texts, so it is not kept and nothing is posted.
        Assert.Empty(NotificationDevice.Scheduled);
    }

    [Fact]
    public void AfterTheBootANotificationIsPostedWithItsText()
    {
        GameStart.Boot(GameStart.NewDataFolder());
        NotificationDevice.CancelAll();
        NotificationManager.Instance.AddNotification(new NotificationInformationGeneral("Ingame_NeedLow"), 600f, NotificationPlatform.AndroidAndIos, 10);
        NotificationManager.Instance.Activate();

        EngineLoop.Pause(true);

        DeviceNotification posted = NotificationDevice.Scheduled.First(n => n.Id == "10");
        // After the boot, the real translator gives the localized title and message.
        Assert.Equal("Feeling low", posted.Title);
        Assert.Equal("Your character needs you. Come and take care of them!", posted.Message);
        // Unpausing clears the posted notification again.
        EngineLoop.Pause(false);
    }
}
