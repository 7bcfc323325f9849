/*
 * Adapts localized text for an NGUI UILabel by prefixing each string with the label's original
 * tint as a color tag. Init caches the UILabel and an optional TextFxNGUI and turns on markup
 * encoding. It also saves the label color as hex, resets the label to white, and falls back to the
 * label's text as the localization key. PostProcessText then prepends the saved color unless the
 * text's own tags are unbalanced, and can strip all bracket codes. SetText sends the result to
 * TextFx when present.
 */
#region

using System.Text.RegularExpressions;
using com.calnero.localization.ui;
using FluxCore;
using TextFx;
using UnityEngine;

#endregion

[RequireComponent(typeof (UILabel))]
public class LocalizedLabelUI : LocalizationLabelBase
{
	/// <summary>
	/// Matches text that starts with a bracket tag. Only such text gets its tags counted in
	/// PostProcessText.
	/// </summary>
	private static readonly Regex ControlColorRegex = new Regex(@"^\[.*].*");
	/// <summary>
	/// Counts opening alphanumeric tags such as [ff0000], and the next pattern counts [-] closers.
	/// </summary>
	private static readonly Regex ColorCodeRegex = new Regex(@"\[[a-zA-Z0-9]+]");
	private static readonly Regex ColorCodeCloseRegex = new Regex(@"\[-]");
	private static readonly Regex AllBbCodes = new Regex(@"\[[^]]*]");
	public bool clearBbcodes;
	private TextFxNGUI _targetFxUi;
	private UILabel _targetLabel;
	private string cachedTintColorHex;

	/// <summary>
	///   It only returns Text, not other information: TextFX, etc.
	/// </summary>
	/// <returns>Label Text</returns>
	public override string GetText()
	{
		return _targetLabel != null ? _targetLabel.text : string.Empty;
	}

	public void SetColor(string color, bool refresh = true)
	{
		cachedTintColorHex = color;
		if (refresh)
		{
			RefreshLabel();
		}
	}

	#region Overrides of LocalizationLabelBase

	protected override Font GetFont()
	{
		return _targetLabel.trueTypeFont;
	}

	#endregion

	#region Overrides of NguiComponentBase

	protected override void Init()
	{
		base.Init();
		if (_targetLabel == null)
		{
			_targetLabel = gameObject.GetComponent<UILabel>();
		}

		if (_targetLabel == null)
		{
			Debug.LogError(" LocalizedLabelUI --> targetLabel is null");
			return;
		}

		_targetFxUi = _targetLabel.gameObject.GetComponent<TextFxNGUI>();

		_targetLabel.supportEncoding = true;

		// The label color becomes the tint tag, and the label is set to white so that the tag
		// alone sets the color.
		SetColor(_targetLabel.color.GetHex(), false);
		_targetLabel.color = Color.white;

		if (string.IsNullOrEmpty(localizationKey))
		{
			// An empty key falls back to the text the label was authored with.
			localizationKey = _targetLabel.text;
		}

		isInitialized = true;
	}

	#endregion

	#region Overrides of LocalizationLabelBase

	protected override string PostProcessText(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		var isColorApplyable = true;
		// For "[ff0000]Hi[-]" there is one opener and one closer, so the tint is still prepended.
		// For "[ff0000]Hi" the counts differ, so the text keeps only its own color.
		var isControlColor = !string.IsNullOrEmpty(ControlColorRegex.Match(text).Value);
		if (isControlColor)
		{
			var colorCodeStartMatchIndex = 0;
			var colorCodeCloseMatchIndex = 0;
			var colorCodeMatch = ColorCodeRegex.Match(text);
			while (!string.IsNullOrEmpty(colorCodeMatch.Value))
			{
				colorCodeStartMatchIndex++;
				colorCodeMatch = colorCodeMatch.NextMatch();
			}
			colorCodeMatch = ColorCodeCloseRegex.Match(text);
			while (!string.IsNullOrEmpty(colorCodeMatch.Value))
			{
				colorCodeCloseMatchIndex++;
				colorCodeMatch = colorCodeMatch.NextMatch();
			}
			if (colorCodeCloseMatchIndex != colorCodeStartMatchIndex)
			{
				isColorApplyable = false;
			}
		}

		if (isColorApplyable)
		{
			// The tint tag has no closing [-], so it colors the whole string.
			text = FluxUtils.stringArrayToString("[", cachedTintColorHex, "]", text);
		}

		if (clearBbcodes)
		{
			// Stripping runs after the tint is prepended, so the tint tag is removed too.
			text = AllBbCodes.Replace(text, string.Empty);
		}
		return text;
	}

	protected override void SetFont(Font font)
	{
		_targetLabel.trueTypeFont = font;
	}

	protected override void SetText(string text)
	{
		// When a TextFxNGUI is on the label's object, it receives the text instead of the UILabel.
		if (_targetFxUi != null)
		{
			_targetFxUi.SetText(text);
		}
		else
		{
			_targetLabel.text = text;
		}
	}

	#endregion
}
