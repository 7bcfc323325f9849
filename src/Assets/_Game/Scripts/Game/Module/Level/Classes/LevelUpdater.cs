/*
 * Keeps a label, and an optional eased slider on the same object, in step with the level manager
 * value named by indicatorType, "Level" or "Experience". Start finds the label and its localized
 * component, seeds the slider, then calls LevelRefreshed with equal old and new values to draw the
 * first state. Later calls come from the manager once Subscribe has registered this object.
 */
using UnityEngine;

public class LevelUpdater : BaseUI, ISubscriber, ILevelSubscriber
{
	public UILabel displayLabel;

	public string indicatorType;

	private LocalizedLabelUI localizedUI;

	private SliderEase sliderEase;

	private void SetLevelText(int level)
	{
		if (localizedUI != null)
		{
			localizedUI.SetReplacementList(new string[2]
			{
				"Level",
				level.ToString()
			});
		}
	}

	private void Start()
	{
		Init();
		sliderEase = GetComponent<SliderEase>();
		if (sliderEase != null && indicatorType == "Experience")
		{
			sliderEase.Init(ManagerBase<LevelManager>.Instance.GetLevelPercentage() / 100f);
		}
		if (displayLabel == null)
		{
			displayLabel = base.gameObject.GetComponentInChildren<UILabel>();
		}
		if (localizedUI == null)
		{
			localizedUI = displayLabel.GetComponent<LocalizedLabelUI>();
		}
		int currentValue = ManagerBase<LevelManager>.Instance.GetCurrentValue(indicatorType);
		LevelRefreshed(indicatorType, currentValue, currentValue);
	}

	public void CancelSubscription()
	{
		if (ManagerBase<LevelManager>.IsManagerActive())
		{
			ManagerBase<LevelManager>.Instance.RemoveDelegate(this);
		}
	}

	public void LevelRefreshed(string prefName, int oldValue, int newValue)
	{
		// A rising value with a slider present eases toward the new percentage without checking
		// prefName, and a Level indicator returns here without updating.
		if (sliderEase != null && oldValue < newValue)
		{
			if (!(indicatorType == "Experience"))
			{
				return;
			}
			sliderEase.SetTarget(ManagerBase<LevelManager>.Instance.GetLevelPercentage() / 100f);
			SetLevelText(ManagerBase<LevelManager>.Instance.Level);
		}
		else
		{
			// With no slider, or with equal or falling values, the display is set directly, and
			// only for the preference this indicator watches.
			if (!(prefName == indicatorType))
			{
				return;
			}
			if (indicatorType == "Level")
			{
				SetLevelText(ManagerBase<LevelManager>.Instance.Level);
			}
			else if (indicatorType == "Experience")
			{
				UISlider slider = base.gameObject.GetComponent<UISlider>();
				slider.value = ManagerBase<LevelManager>.Instance.GetLevelPercentage() / 100f;
				SetLevelText(ManagerBase<LevelManager>.Instance.Level);
			}
		}
	}

	public void Subscribe()
	{
		ManagerBase<LevelManager>.Instance.AddDelegate(this);
	}
}
