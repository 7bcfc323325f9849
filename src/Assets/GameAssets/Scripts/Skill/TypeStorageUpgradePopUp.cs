/*
 * Popup whose only behaviour is closing itself once its close button's tween, played on the popup,
 * finishes.
 */
using UnityEngine;

public class TypeStorageUpgradePopUp : PopUpBase
{
	public UIButton closeButton;

	private void CloseButtonClicked()
	{
		DestroyPopup();
	}

	private void Start()
	{
		base.Init();

		UIPlayTween closeTween = closeButton.GetComponent<UIPlayTween>();
		closeTween.tweenTarget = this.gameObject;
		EventDelegate.Add(closeTween.onFinished, CloseButtonClicked);
	}
}
