/*
 * Shows one requirement as a sprite and a localized label whose key comes from the requirement,
 * with its Value passed in as the RequirementValue parameter.
 */
using FluxCore;
using com.calnero.requirements;
using UnityEngine;

public class CelebrityRequirementUI : MonoBehaviour
{
	public Requirement requirement;

	[SerializeField] private UISprite sprite;
	[SerializeField] private LocalizedLabelUI label;

	private void Start()
	{
		// If requirement is null, nothing is drawn and the sprite and label lookups are skipped.
		if (requirement == null)
		{
			LogManager.Instance.logError("Requirement is null");
			return;
		}
		if (sprite == null)
		{
			sprite = gameObject.GetComponent<UISprite>();
		}

		if (label == null)
		{
			label = gameObject.GetComponent<LocalizedLabelUI>();
		}

		RefreshUi();
	}

	/// <summary>
	/// Passing req replaces the stored requirement first; with no argument it redraws the current
	/// one. Each widget is skipped if it is missing.
	/// </summary>
	public void RefreshUi(Requirement req = null)
	{
		if (req != null)
		{
			requirement = req;
		}

		if (sprite != null)
		{
			ManagerBase<AtlasManager>.Instance.SetSprite(sprite, requirement.GetThumbnail());
		}

		if (label != null)
		{
			label.SetLocalizationTextKey(requirement.ConvertString(), "RequirementValue", requirement.Value.ToString());
		}
	}
}
