using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using FluxCore;
using UnityEngine;

namespace com.calnero.localization
{
    /// <summary>
    /// Translates the game's texts by key into the active language. The languages come from the Languages collection,
    /// the texts of each from its Localization_code collection; the chosen language is kept in PlayerPrefs. A key with
    /// no text comes back as itself. Subscribers (ILocalizationSubscriber) are told when the language changes.
    /// </summary>
    public class LocalizationManager : BaseManager<LocalizationManager>
    {
        private const string LanguagePrefsKey = "Language";
        private const string TableNamePrefix = "Localization_";

        private LanguageCollection languageCollection;
        private LocalizationTable activeTable;

        public string ActiveLanguage { get; private set; }

        /// <summary>
        /// The font the active language asks for, or null when labels keep their own.
        /// </summary>
        public Font ActiveFont { get; private set; }

        protected override IEnumerator InitializeManager()
        {
            yield return AssetBundleManager.WaitForActivation();

            ReadCollection<LanguageCollection>("Languages", collection => languageCollection = collection);
            yield return new WaitWhile(IsWaitingAnyAsset);

            if (languageCollection == null || languageCollection.LanguageList.Count == 0)
            {
                SingletonComponent<LogManager>.Instance.logError("No languages to localize the game with", LogPriority.Critical, "LocalizationManager", "InitializeManager");
                yield break;
            }

            string languageCode = PlayerPrefs.GetString(LanguagePrefsKey, languageCollection.DefaultLanguage);
            if (languageCollection.GetLanguage(languageCode) == null)
            {
                languageCode = languageCollection.DefaultLanguage;
            }
            yield return StartCoroutine(LoadLanguage(languageCode));

            SetManagerReady();
            NotifyLanguageChanged();
        }

        /// <summary>
        /// Loads the texts of the language and makes it the active one; subscribers are told once it is loaded.
        /// </summary>
        public void ChangeLanguage(string languageCode)
        {
            if (languageCollection == null || languageCollection.GetLanguage(languageCode) == null)
            {
                SingletonComponent<LogManager>.Instance.logError("Unknown language: " + languageCode, LogPriority.High, "LocalizationManager", "ChangeLanguage");
                return;
            }
            StartCoroutine(ChangeLanguageRoutine(languageCode));
        }

        private IEnumerator ChangeLanguageRoutine(string languageCode)
        {
            yield return StartCoroutine(LoadLanguage(languageCode));
            if (ActiveLanguage == languageCode)
            {
                PlayerPrefs.SetString(LanguagePrefsKey, languageCode);
                PlayerPrefs.Save();
                NotifyLanguageChanged();
            }
        }

        private IEnumerator LoadLanguage(string languageCode)
        {
            LocalizationTable table = null;
            ReadCollection<LocalizationTable>(TableNamePrefix + languageCode, collection => table = collection);
            yield return new WaitWhile(IsWaitingAnyAsset);

            if (table == null)
            {
                SingletonComponent<LogManager>.Instance.logError("No texts for language " + languageCode, LogPriority.High, "LocalizationManager", "LoadLanguage");
                yield break;
            }

            Language language = languageCollection.GetLanguage(languageCode);
            activeTable = table;
            ActiveLanguage = languageCode;
            ActiveFont = string.IsNullOrEmpty(language.Font) ? null : Resources.Load<Font>("Fonts/" + language.Font);
        }

        private void NotifyLanguageChanged()
        {
            foreach (ISubscriber subscriber in new List<ISubscriber>(subscriberList))
            {
                // a destroyed component that did not cancel its subscription
                Object unityObject = subscriber as Object;
                if (!ReferenceEquals(unityObject, null) && unityObject == null)
                {
                    subscriberList.Remove(subscriber);
                    continue;
                }

                ILocalizationSubscriber localizationSubscriber = subscriber as ILocalizationSubscriber;
                if (localizationSubscriber != null)
                {
                    localizationSubscriber.LanguageChanged(ActiveLanguage);
                }
            }
        }

        /// <summary>
        /// The text of the key in the active language; the key itself when it has none.
        /// </summary>
        public string GetLocalizedString(string key)
        {
            string text;
            if (string.IsNullOrEmpty(key) || activeTable == null || !activeTable.Texts.TryGetValue(key, out text))
            {
                return key ?? string.Empty;
            }
            return text;
        }

        /// <summary>
        /// The text of the key with each [[Name]] replaced by its value, given as pairs: name, value, name, value...
        /// A value that is itself a key is translated.
        /// </summary>
        public string GetLocalizedString(string key, params string[] replacementPairs)
        {
            string text = GetLocalizedString(key);
            if (replacementPairs == null)
            {
                return text;
            }
            if (replacementPairs.Length % 2 != 0)
            {
                SingletonComponent<LogManager>.Instance.logWarning("Replacement list of " + key + " is not in pairs", LogPriority.Low, "LocalizationManager", "GetLocalizedString");
            }
            for (int i = 0; i + 1 < replacementPairs.Length; i += 2)
            {
                text = text.Replace("[[" + replacementPairs[i] + "]]", GetLocalizedString(replacementPairs[i + 1]));
            }
            return text;
        }

        public Language GetLanguage(string languageCode)
        {
            return languageCollection != null ? languageCollection.GetLanguage(languageCode) : null;
        }

        public List<string> GetLanguageCodes()
        {
            List<string> codes = new List<string>();
            if (languageCollection != null)
            {
                foreach (Language language in languageCollection.LanguageList)
                {
                    codes.Add(language.LanguageCode);
                }
            }
            return codes;
        }

        public string GetLanguageName(string languageCode)
        {
            Language language = GetLanguage(languageCode);
            return language != null ? language.Name : languageCode;
        }

        /// <summary>
        /// The keys of the active language that start with the prefix, in order.
        /// </summary>
        public List<string> GetLocalizationKeysWithPrefix(string prefix)
        {
            List<string> keys = new List<string>();
            if (activeTable != null)
            {
                foreach (string key in activeTable.Texts.Keys)
                {
                    if (key.StartsWith(prefix, System.StringComparison.Ordinal))
                    {
                        keys.Add(key);
                    }
                }
            }
            keys.Sort(System.StringComparer.Ordinal);
            return keys;
        }
    }
}
