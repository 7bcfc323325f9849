namespace com.calnero.localization
{
    /// <summary>
    /// A subscriber of the LocalizationManager, told when the active language changes (and when the first one is loaded).
    /// </summary>
    public interface ILocalizationSubscriber : ISubscriber
    {
        void LanguageChanged(string languageCode);
    }
}
