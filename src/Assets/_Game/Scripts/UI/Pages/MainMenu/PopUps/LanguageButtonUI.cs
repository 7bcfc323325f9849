/*
 * One button in the language list. Setting LangCode loads the flag sprite and language name, and
 * marks the button selected if it is the active language. A click on another language opens a
 * progress panel and asks the localization manager to switch. When the change is announced, the
 * panel closes and the selected mark is refreshed.
 */
using com.calnero.localization;
using UnityEngine;

public class LanguageButtonUI : BaseUI, ILocalizationSubscriber, ISubscriber
{
	[SerializeField]
	private GameObject _selected;

	[SerializeField]
	private UISprite _langIcon;

	[SerializeField]
	private UILabel _langName;

	private string _langCode;

	public string LangCode
	{
		get
		{
			return _langCode;
		}
		set
		{
			// Assigning the same code does nothing; value must not be null, since Equals is called
			// on it.
			if (!value.Equals(_langCode))
			{
				_langCode = value;
				if (_langIcon != null)
				{
					ManagerBase<AtlasManager>.Instance.SetSprite(_langIcon, new com.calnero.xml.SpritePath("SettingsPopUp", "Languages/" + _langCode));
				}
				if (_langName != null)
				{
					_langName.text = FluxCore.SingletonComponent<LocalizationManager>.Instance.GetLanguageName(_langCode);
				}
				if (_selected != null)
				{
					_selected.SetActive(FluxCore.SingletonComponent<LocalizationManager>.Instance.ActiveLanguage == _langCode);
				}
			}
		}
	}

	protected override void Init()
	{
		base.Init();
		EventDelegate.Add(GetComponent<UIButton>().onClick, OnLanguageSelect);
	}

	private void OnLanguageSelect()
	{
		if (FluxCore.SingletonComponent<LocalizationManager>.Instance.ActiveLanguage != _langCode)
		{
			LoadingProgressPanelUI.CreateLoadingProgress("ui.popup.loadingprogress.changelanguage");
			FluxCore.SingletonComponent<LocalizationManager>.Instance.ChangeLanguage(_langCode);
		}
	}

	public void Subscribe()
	{
		FluxCore.SingletonComponent<LocalizationManager>.Instance.AddDelegate(this);
	}

	public void CancelSubscription()
	{
		if (FluxCore.SingletonComponent<LocalizationManager>.IsManagerActive())
		{
			FluxCore.SingletonComponent<LocalizationManager>.Instance.RemoveDelegate(this);
		}
	}

	public void LanguageChanged(string languageCode)
	{
		if (_selected != null)
		{
			// Each button with a marker calls this, but after the first call there is no panel
			// left and CloseActivePanel does nothing.
			LoadingProgressPanelUI.CloseActivePanel();
			_selected.SetActive(FluxCore.SingletonComponent<LocalizationManager>.Instance.ActiveLanguage == _langCode);
		}
	}
}
