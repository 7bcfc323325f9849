/*
 * Builds the language popup. It sizes the background to fit every language row, up to 1000, and
 * clips the scroll area to that height minus a 200 frame. It then adds one button per language
 * code.
 */
using com.calnero.localization;
using UnityEngine;

public class LanguageSelectorPopUp : PopUpBase
{
	[SerializeField]
	private UISprite _background;

	[SerializeField]
	private UIGrid _languageGrid;

	[SerializeField]
	private GameObject _languageSelectorTemplate;

	[SerializeField]
	private UIPanel _scrollPanel;

	private void Start()
	{
		Init();
		int frameHeight = 200;
		var languageCodes = FluxCore.SingletonComponent<LocalizationManager>.Instance.GetLanguageCodes();
		// With 5 languages and cell height 100 this gives 700; 12 would give 1400, so the cap of
		// 1000 applies and the list scrolls.
		_background.height = Mathf.CeilToInt(Mathf.Min(1000f, (float)languageCodes.Count * _languageGrid.cellHeight + (float)frameHeight));
		Vector4 baseClipRegion = _scrollPanel.baseClipRegion;
		_scrollPanel.SetRect(baseClipRegion.x, baseClipRegion.y, baseClipRegion.z, _background.height - frameHeight);
		foreach (string languageCode in languageCodes)
		{
			LanguageButtonUI languageButton = NGUITools.AddChild(_languageGrid.gameObject, _languageSelectorTemplate).GetComponent<LanguageButtonUI>();
			languageButton.LangCode = languageCode;
		}
	}
}
