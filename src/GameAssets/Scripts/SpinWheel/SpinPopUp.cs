/*
 * Records a spin UI impression through TraceService when it starts, and destroys itself once the
 * close button's tween on the popup finishes.
 */
using UnityEngine;
using FluxCore;
using com.calnero.tracer;

public class SpinPopUp : PopUpBase
{
	public UIButton closeButton;

	void CloseButtonClicked()
	{
		DestroyPopup();
	}

	void Start()
	{
		Init();

		SingletonComponent<TraceService>.Instance.Trace(TraceableActionTypes.SpinUiImpression);

		UIPlayTween closeTween = closeButton.GetComponent<UIPlayTween>();
		closeTween.tweenTarget = this.gameObject;
		EventDelegate.Add(closeTween.onFinished, CloseButtonClicked);
	}
}
