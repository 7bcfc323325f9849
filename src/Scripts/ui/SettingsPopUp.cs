/*
 * Shows and edits the player's settings: the music and sound switches, the active language, the
 * player id and version labels, and buttons that open outside pages. Start runs Init to seed the
 * controls and attach their handlers, makes the close button's tween end by destroying the popup,
 * then applies the current language. Once Subscribe registers the popup with the localization
 * manager, LanguageChanged also runs whenever the language changes, for example after the language
 * selection popup opened from here. CancelSubscription removes that registration.
 */
using UnityEngine;
using com.calnero.sounds;

public class SettingsPopUp : PopUpBase, com.calnero.localization.ILocalizationSubscriber, ISubscriber
{
    public UIButton closeButton;
    [SerializeField]
    private UIToggle _musicToggle;
    [SerializeField]
    private UIToggle _soundToggle;
    [SerializeField]
    private UIButton _languageButton;
    [SerializeField]
    private UISprite _languageSprite;
    [SerializeField]
    private UIButton _contactButton;
    [SerializeField]
    private UIButton _helpButton;
    [SerializeField]
    private UIButton _termButton;
    [SerializeField]
    private UIButton _privacyButton;
    [SerializeField]
    private LocalizedLabelUI _playerIdLabel;
    [SerializeField]
    private LocalizedLabelUI _versionLabel;

    #region Unity methods
    void Start()
    {
        FluxCore.SingletonComponent<LogManager>.Instance.logAction(1501000);
        Init();
        // The close tween animates this popup's own game object, and the popup is destroyed only
        // when that tween finishes, so the close animation plays out first.
        closeButton.GetComponent<UIPlayTween>().tweenTarget  = (this.gameObject);
        EventDelegate.Add(closeButton.GetComponent<UIPlayTween>().onFinished, CloseButtonClicked);
        // Runs LanguageChanged at once so the button label and flag sprite match the current
        // language without waiting for a change event.
        LanguageChanged(FluxCore.SingletonComponent<com.calnero.localization.LocalizationManager>.Instance.ActiveLanguage);
    }

    void CloseButtonClicked()
    {
        DestroyPopup();
    }
    #endregion

    #region Protected methods
    protected override void Init()
    {
        base.Init();
        // The toggles are seeded before their handlers are attached, and both handlers ignore a
        // value equal to the sound manager's current flag, so seeding neither writes back nor
        // logs.
        _musicToggle.value = FluxCore.SingletonComponent<SoundManager>.Instance.MusicEnable;
        _soundToggle.value = FluxCore.SingletonComponent<SoundManager>.Instance.SoundEnable;
        EventDelegate.Add(_musicToggle.onChange, OnMusicChange);
        EventDelegate.Add(_soundToggle.onChange, OnSoundChange);
        // The sprite name is the active language code under the "Languages/" folder;
        // LanguageChanged later sets it again from the looked-up language.
        _languageSprite.spriteName = "Languages/" + FluxCore.SingletonComponent<com.calnero.localization.LocalizationManager>.Instance.ActiveLanguage;
        EventDelegate.Add(_languageButton.onClick, OnLanguageClick);
        EventDelegate.Add(_contactButton.onClick, OnContactClick);
        EventDelegate.Add(_helpButton.onClick, OnHelpClick);
        EventDelegate.Add(_termButton.onClick, OnTermsClick);
        EventDelegate.Add(_privacyButton.onClick, OnPrivacyClick);
        _playerIdLabel.SetReplacementList("PlayerId", FluxCore.SingletonComponent<FluxCore.FluxManager>.Instance.client.appuid);
        var applicationVersion = Util.GetApplicationVersion();
        var androidVersion = Util.GetApplicationVersionInfo();
        // Builds the shown version, e.g. "1.2.3" with Android code 45 becomes "1.2.3-45"; with no
        // version info the suffix is skipped.
        if (androidVersion != null)
        {
            applicationVersion = applicationVersion + "-" + androidVersion.AndroidVersionCode;
        }
        // Any asset source other than Rel appends the source and the development platform, e.g.
        // "1.2.3-45 Server X Flux Y".
        if (FluxCore.SingletonComponent<AssetBundleManager>.Instance.AssetSource != ServerSourceAddress.Rel)
        {
            applicationVersion += " Server " + FluxCore.SingletonComponent<AssetBundleManager>.Instance.AssetSource +
                " Flux " + FluxCore.SingletonComponent<FluxCore.FluxManager>.Instance.developmentPlatform;
        }
        _versionLabel.SetReplacementList("Version", applicationVersion);
    }
    #endregion

    #region Interface methods
    //ISubscriber
    public void Subscribe()
    {
        FluxCore.SingletonComponent<com.calnero.localization.LocalizationManager>.Instance.AddDelegate(this);
    }

    public void CancelSubscription()
    {
        // Removes the delegate only while the manager reports itself active, so cancelling during
        // shutdown does not reach an inactive manager.
        if (FluxCore.SingletonComponent<com.calnero.localization.LocalizationManager>.IsManagerActive())
        {
            FluxCore.SingletonComponent<com.calnero.localization.LocalizationManager>.Instance.RemoveDelegate(this);
        }
    }

    //ILocalizationSubscriber
    public void LanguageChanged(string languageCode)
    {
        // The code is resolved to a language entry, whose Id is logged and whose Name and
        // LanguageCode drive the button label and sprite.
        var language = FluxCore.SingletonComponent<com.calnero.localization.LocalizationManager>.Instance.GetLanguage(languageCode);
        FluxCore.SingletonComponent<LogManager>.Instance.logAction(1503020, language.Id);
        _languageButton.GetComponentInChildren<UILabel>().text = language.Name;
        _languageSprite.spriteName = "Languages/" + language.LanguageCode;
    }
    #endregion

    #region EventMethods
    void OnSoundChange()
    {
        // UIToggle.current is the toggle raising onChange; the new flag is written and logged only
        // when it differs, and the logged action depends on whether sound ended up on or off.
        if (UIToggle.current.value != FluxCore.SingletonComponent<SoundManager>.Instance.SoundEnable)
        {
            FluxCore.SingletonComponent<SoundManager>.Instance.SoundEnable = UIToggle.current.value;
            FluxCore.SingletonComponent<LogManager>.Instance.logAction(FluxCore.SingletonComponent<SoundManager>.Instance.SoundEnable ?
                1502040 : 1502030);
        }
    }

    void OnMusicChange()
    {
        if (UIToggle.current.value != FluxCore.SingletonComponent<SoundManager>.Instance.MusicEnable)
        {
            FluxCore.SingletonComponent<SoundManager>.Instance.MusicEnable = UIToggle.current.value;
            FluxCore.SingletonComponent<LogManager>.Instance.logAction(FluxCore.SingletonComponent<SoundManager>.Instance.MusicEnable ?
                1502020 : 1502010);
        }
    }

    void OnLanguageClick()
    {
        FluxCore.SingletonComponent<LogManager>.Instance.logAction(1503010);
        // Language choice happens in a separate popup; this popup hears the result through
        // LanguageChanged while subscribed.
        ManagerBase<PopUpManager>.Instance.CreatePopUp("SettingsLangSelectPopUp");
    }

    void OnContactClick()
    {
        FluxCore.SingletonComponent<LogManager>.Instance.logAction(1504000);
        // Each {{Name}} placeholder in this template is replaced below, and each value except
        // Platform and HavePayment passes through EscapeUrl.
        string baseUrl = "https://helpdesk.example/widgets/feedback_widget/new?widgetType=embedded&screenshot=no&searchArea=no" +
                         "&helpdesk_ticket[requester]=" +
                         "&helpdesk_ticket[custom_field][version_152386]={{Version}}&disable[custom_field][version_152386]=true" +
                         "&helpdesk_ticket[custom_field][platform_152386]={{Platform}}&disable[custom_field][platform_152386]=false" +
                         "&helpdesk_ticket[custom_field][player_id_152386]={{PlayerId}}&disable[custom_field][player_id_152386]=true" +
                         "&helpdesk_ticket[custom_field][facebook_id_152386]={{FacebookId}}&disable[custom_field][facebook_id_152386]=true" +
                         "&helpdesk_ticket[custom_field][error_log_152386]={{ErrorLog}}&disable[custom_field][error_log_152386]=true" +
                         "&helpdesk_ticket[custom_field][game_152386]={{Game}}&disable[custom_field][game_152386]=true" +
                         "&helpdesk_ticket[custom_field][custom_field_152386]={{HavePayment}}&disable[custom_field][custom_field_152386]=true";

        if (!string.IsNullOrEmpty(baseUrl))
        {
            // HavePayment becomes 1 when the common data records a TotalPayment above zero, else
            // 0.
            var fluxData = FluxCore.SingletonComponent<FluxCore.DataGenerator.DataManager>.Instance.GetFluxData<FluxCommonData>("Common");
            baseUrl = baseUrl.Replace("{{Game}}", EscapeUrl("Pockieland"))
                .Replace("{{Version}}", EscapeUrl(Util.GetApplicationVersion()))
                .Replace("{{Platform}}", Application.platform == RuntimePlatform.Android ? "Android" : "iOS")
                .Replace("{{PlayerId}}", EscapeUrl(FluxCore.SingletonComponent<FluxCore.FluxManager>.Instance.client.GetStringAppUserId()))
                .Replace("{{FacebookId}}", EscapeUrl(FluxCore.SingletonComponent<SocialApiManager>.Instance.facebook.VendorUserId))
                .Replace("{{ErrorLog}}", string.Empty)
                .Replace("{{HavePayment}}", (fluxData.TotalPayment > 0 ? 1 : 0).ToString());

            Application.OpenURL(baseUrl);
        }
    }

    string EscapeUrl(string url)
    {
        // A null value is sent as the literal text "Null" instead of failing the Replace chain.
        if (url == null) return "Null";
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    void OnHelpClick()
    {
        FluxCore.SingletonComponent<LogManager>.Instance.logAction(1505000);
        // The link comes from game settings; when it is null or empty nothing opens, though the
        // click is still logged.
        var url = ManagerBase<GameManager>.Instance.GetGameSettingString("HelpLink");
        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }
    }

    void OnTermsClick()
    {
        FluxCore.SingletonComponent<LogManager>.Instance.logAction(1510000);
        // Same pattern as help: the click is logged first, then the terms link opens only when
        // set.
        var url = ManagerBase<GameManager>.Instance.GetGameSettingString("TermsOfServiceLink");
        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }
    }

    void OnPrivacyClick()
    {
        FluxCore.SingletonComponent<LogManager>.Instance.logAction(1511000);
        // Same pattern again for the privacy policy link.
        var url = ManagerBase<GameManager>.Instance.GetGameSettingString("PrivacyPolicyLink");
        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }
    }
    #endregion
}
