/*
 * Logs an action id on open and on close when the popup's source is "Decoration". It destroys the
 * popup once the close button's tween on it finishes.
 */
using UnityEngine;
using FluxCore;

public class SellQuantityPopUp : PopUpBase
{
	public UIButton		closeButton;

	private void CloseButtonClicked()
	{
		if (this.CheckSource("Decoration"))
		{
			SingletonComponent<LogManager>.Instance.logAction(2108050);
		}
		DestroyPopup();
	}

	private void Start () 
	{
		base.Init();
		
		if (this.CheckSource("Decoration"))
		{
			SingletonComponent<LogManager>.Instance.logAction(2108010);
		}
		closeButton.GetComponent<UIPlayTween>().tweenTarget = gameObject;
		EventDelegate.Add(closeButton.GetComponent<UIPlayTween>().onFinished, this.CloseButtonClicked);
	}
}
