/*
 * Closes itself when the tween on the serialized close button finishes, with the popup as the
 * tween target.
 */
using UnityEngine;

public class SwitchPopUp : PopUpBase
{
	[SerializeField]
	private UIButton _closeButton;

	void CloseButtonClicked()
	{
		DestroyPopup();
	}

	void Start()
	{
		Init();
		UIPlayTween closeTween = _closeButton.GetComponent<UIPlayTween>();
		closeTween.tweenTarget = gameObject;
		EventDelegate.Add(closeTween.onFinished, CloseButtonClicked);
	}
}
