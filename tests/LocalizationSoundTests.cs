/*
 * Runs the localization and sound managers against local data in a fresh temporary data folder per
 * test. The localization tests switch language through the selector row and through
 * ChangeLanguage. They check that subscribers, localized labels and the next start all follow the
 * change. The sound tests play and stop effects, capture the warning for an unknown name, and
 * check that switched-off sound and music stay off after a restart.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using com.calnero.localization;
using com.calnero.sounds;
using FluxCore;
using UnityEngine;
using Xunit;

public class LocalizationTests
{
    public LocalizationTests()
    {
        EngineLoop.Reset();
        // A random folder per test keeps a saved language or sound choice from leaking into
        // another test.
        Application.SetDataFolder(Path.Combine(Path.GetTempPath(), "loc-" + Path.GetRandomFileName()));
        SingletonComponent<AssetBundleManager>.Instance.SetSourceTypes(ServerSourceAddress.Local, XmlSourceType.Local, string.Empty);
    }

    private static LocalizationManager StartManager()
    {
        LocalizationManager manager = SingletonComponent<LocalizationManager>.Instance;
        // Readiness comes after an asynchronous load, so frames are pumped for at most 100 before
        // the assert fails.
        Assert.True(EngineLoop.RunUntil(() => manager.IsReady(), 100));
        return manager;
    }

    private class LanguageListener : MonoBehaviour, ILocalizationSubscriber
    {
        /// <summary>
        /// Each LanguageChanged call appends the new code, so the list shows how many changes
        /// reached the listener and in which order.
        /// </summary>
        public readonly List<string> changes = new List<string>();

        public void Subscribe()
        {
            SingletonComponent<LocalizationManager>.Instance.AddDelegate(this);
        }

        public void CancelSubscription()
        {
            SingletonComponent<LocalizationManager>.Instance.RemoveDelegate(this);
        }

        public void LanguageChanged(string languageCode)
        {
            changes.Add(languageCode);
        }
    }

    [Fact]
    public void ChangingLanguageChangesTheTextTellsSubscribersAndIsKeptForTheNextRun()
    {
        LocalizationManager manager = StartManager();
        Assert.Equal("en", manager.ActiveLanguage);
        Assert.Equal("Storage Full", manager.GetLocalizedString("ui.popup.decorationstoragefull.title"));

        var listener = new GameObject("listener").AddComponent<LanguageListener>();
        listener.Subscribe();
        // A row of the language selector as its template holds it; the player taps it, and the row is marked once its
        // language is the active one.
        var row = new GameObject("tr");
        UIButton rowButton = row.AddComponent<UIButton>();
        LanguageButtonUI rowUi = row.AddComponent<LanguageButtonUI>();
        GameObject selected = NGUITools.AddChild(row);
        // The marker is a non-public field, so reflection sets it the way the template would.
        typeof(LanguageButtonUI).GetField("_selected", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(rowUi, selected);
        rowUi.LangCode = "tr";
        // One frame lets the row's components start, so the button has its click handler before it
        // is fired.
        EngineLoop.RunFrame();
        EventDelegate.Execute(rowButton.onClick);
        Assert.True(EngineLoop.RunUntil(() => manager.ActiveLanguage == "tr", 20));
        Assert.Equal("Depo Dolu", manager.GetLocalizedString("ui.popup.decorationstoragefull.title"));
        Assert.Equal(new[] { "tr" }, listener.changes);
        Assert.True(selected.activeSelf);

        // The restart reads the language back from saved data, so the second start comes up in tr
        // rather than en.
        EngineLoop.Reset();
        SingletonComponent<AssetBundleManager>.Instance.SetSourceTypes(ServerSourceAddress.Local, XmlSourceType.Local, string.Empty);
        Assert.Equal("tr", StartManager().ActiveLanguage);
    }

    [Fact]
    public void LocalizedLabelShowsItsKeyInTheActiveLanguageWithItsReplacements()
    {
        LocalizationManager manager = StartManager();
        var labelObject = new GameObject("label");
        UILabel label = labelObject.AddComponent<UILabel>();
        label.text = "ui.popup.decorationstoragefull.title";
        // The label's current text is taken as the key, and the output carries the [FFFFFF] colour
        // prefix.
        LocalizedLabelUI localized = labelObject.AddComponent<LocalizedLabelUI>();
        EngineLoop.RunFrame();
        Assert.Equal("[FFFFFF]Storage Full", label.text);

        manager.ChangeLanguage("tr");
        // The change reaches the label over following frames, so it is polled for at most 20.
        Assert.True(EngineLoop.RunUntil(() => label.text == "[FFFFFF]Depo Dolu", 20));

        localized.SetLocalizationTextKey("ui.loading.default.progress", "Amount", "40");
        // Replacements come as name and value pairs; the Turkish text places the percent sign
        // before the number.
        Assert.Equal("[FFFFFF]Yükleniyor... %40", label.text);
    }

    [Fact]
    public void MissingKeyComesBackAsItselfAndReplacementValuesAreTranslated()
    {
        LocalizationManager manager = StartManager();
        // An unknown key is returned unchanged.
        Assert.Equal("ui.no.such.key", manager.GetLocalizedString("ui.no.such.key"));
        Assert.Equal("Loading... 40%", manager.GetLocalizedString("ui.loading.default.progress", "Amount", "40"));
        // A replacement value that is itself a key, here ui.reward.coin, is translated before
        // being inserted, giving "3 Coins".
        Assert.Equal("3 Coins", manager.GetLocalizedString("ui.reward.amount", "Amount", "3", "RewardName", "ui.reward.coin"));
    }

    [Fact]
    public void UnknownLanguageIsRefusedAndKeysAreListedByPrefix()
    {
        LocalizationManager manager = StartManager();
        manager.ChangeLanguage("xx");
        // A few frames give any asynchronous change the chance to happen; the active language must
        // still be en.
        EngineLoop.RunFrames(5);
        Assert.Equal("en", manager.ActiveLanguage);
        Assert.Equal(new List<string> { "en", "tr" }, manager.GetLanguageCodes());
        Assert.Equal(new List<string> { "ui.popup.passport.quote.1", "ui.popup.passport.quote.2", "ui.popup.passport.quote.3" },
            manager.GetLocalizationKeysWithPrefix("ui.popup.passport.quote."));
    }
}

public class SoundTests
{
    public SoundTests()
    {
        EngineLoop.Reset();
        Application.SetDataFolder(Path.Combine(Path.GetTempPath(), "sound-" + Path.GetRandomFileName()));
        SingletonComponent<AssetBundleManager>.Instance.SetSourceTypes(ServerSourceAddress.Local, XmlSourceType.Local, string.Empty);
    }

    private static SoundManager StartManager()
    {
        SoundManager manager = SingletonComponent<SoundManager>.Instance;
        Assert.True(EngineLoop.RunUntil(() => manager.IsReady(), 100));
        return manager;
    }

    [Fact]
    public void KnownSoundPlaysUnknownSoundIsLoggedAndStopSoundStopsIt()
    {
        SoundManager manager = StartManager();
        var errors = new List<string>();
        // Only warnings that mention an unknown sound are collected, so other log lines do not
        // affect the single-entry assert.
        Application.LogCallback onLog = (text, stack, type) => { if (type == LogType.Warning && text.Contains("Unknown sound")) errors.Add(text); };
        Application.logMessageReceived += onLog;
        try
        {
            manager.PlaySound("sfx_no_such_sound");
            Assert.Single(errors);
        }
        finally
        {
            // logMessageReceived is a static event, so the handler is removed in finally even when
            // the assert fails.
            Application.logMessageReceived -= onLog;
        }

        manager.PlaySound("sfx_wear_item");
        // Non-looping sources are effects; the looping one is the music, so it is filtered out
        // here and picked out in the next test.
        AudioSource[] playing = System.Array.FindAll(manager.GetComponents<AudioSource>(), s => s.isPlaying && !s.loop);
        Assert.Single(playing);
        manager.StopSound("sfx_wear_item");
        Assert.False(playing[0].isPlaying);
    }

    [Fact]
    public void SwitchedOffSoundsDoNotPlayAndTheChoiceIsKept()
    {
        SoundManager manager = StartManager();
        AudioSource music = System.Array.Find(manager.GetComponents<AudioSource>(), s => s.loop);
        Assert.True(music.isPlaying);

        manager.SoundEnable = false;
        manager.MusicEnable = false;
        Assert.False(music.isPlaying);
        manager.PlaySound("sfx_wear_item");
        Assert.DoesNotContain(manager.GetComponents<AudioSource>(), s => s.isPlaying);

        EngineLoop.Reset();
        SingletonComponent<AssetBundleManager>.Instance.SetSourceTypes(ServerSourceAddress.Local, XmlSourceType.Local, string.Empty);
        manager = StartManager();
        Assert.False(manager.SoundEnable);
        Assert.False(manager.MusicEnable);
        // After the restart with both switches off, the manager holds no AudioSource at all.
        Assert.Empty(manager.GetComponents<AudioSource>());
    }
}
