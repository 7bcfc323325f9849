using System;
using FluxCore;
using UnityEngine;

namespace com.calnero.localization.ui
{
    /// <summary>
    /// A label that shows the text of its localizationKey in the active language, with its replacement list
    /// (pairs: name, value...) filled in, and shows it again when the language changes. The subclass puts the text
    /// and the language's font on its widget.
    /// </summary>
    public abstract class LocalizationLabelBase : MonoBehaviour, ILocalizationSubscriber
    {
        public string localizationKey;
        public string[] replacementList;

        // When set, the label's own widget is left alone: the text only goes to the text-refreshed callbacks.
        public bool disableUpdateUILabel;

        protected bool isInitialized;

        private bool isSubscribed;
        private bool isOwnFontKept;
        private Font ownFont;
        private Action<string> onTextRefreshed;

        protected virtual void Start()
        {
            RefreshLabel();
        }

        protected virtual void OnDestroy()
        {
            CancelSubscription();
        }

        protected virtual void Init()
        {
            Subscribe();
        }

        public abstract string GetText();

        protected abstract Font GetFont();

        protected abstract void SetFont(Font font);

        protected abstract void SetText(string text);

        protected virtual string PostProcessText(string text)
        {
            return text;
        }

        /// <summary>
        /// Shows the key's text; the replacement list is kept unless new pairs are given.
        /// </summary>
        public void SetLocalizationTextKey(string key, params string[] replacements)
        {
            localizationKey = key;
            if (replacements != null && replacements.Length > 0)
            {
                replacementList = replacements;
            }
            RefreshLabel();
        }

        public void SetReplacementList(params string[] replacements)
        {
            replacementList = replacements;
            RefreshLabel();
        }

        public void RefreshLabel()
        {
            if (!isInitialized)
            {
                Init();
                if (!isInitialized)
                {
                    return;
                }
            }

            if (!isOwnFontKept)
            {
                ownFont = GetFont();
                isOwnFontKept = true;
            }

            LocalizationManager localizationManager = SingletonComponent<LocalizationManager>.Instance;
            Font languageFont = localizationManager.ActiveFont;
            SetFont(languageFont != null ? languageFont : ownFont);

            string text = string.Empty;
            if (!string.IsNullOrEmpty(localizationKey))
            {
                text = replacementList != null && replacementList.Length > 0
                    ? localizationManager.GetLocalizedString(localizationKey, replacementList)
                    : localizationManager.GetLocalizedString(localizationKey);
            }
            text = PostProcessText(text);
            if (!disableUpdateUILabel)
            {
                SetText(text);
            }
            if (onTextRefreshed != null)
            {
                onTextRefreshed(text);
            }
        }

        /// <summary>
        /// Calls the callback with the label's text each time the text is shown anew.
        /// </summary>
        public void AddOnTextRefreshed(Action<string> callback)
        {
            onTextRefreshed += callback;
        }

        public void LanguageChanged(string languageCode)
        {
            RefreshLabel();
        }

        public void Subscribe()
        {
            if (!isSubscribed)
            {
                SingletonComponent<LocalizationManager>.Instance.AddDelegate(this);
                isSubscribed = true;
            }
        }

        public void CancelSubscription()
        {
            if (isSubscribed && SingletonComponent<LocalizationManager>.IsManagerActive())
            {
                SingletonComponent<LocalizationManager>.Instance.RemoveDelegate(this);
            }
            isSubscribed = false;
        }
    }
}
