/*
 * Logs one action when the skills popup starts and another when it is destroyed. It also starts
 * the skill tutorial on Start and closes once the close button's tween on the popup finishes.
 */
using UnityEngine;
using FluxCore;

public class SkillsPopUp : PopUpBase
{
	public UIButton closeButton;

	void Start()
	{
		SingletonComponent<LogManager>.Instance.logAction(2301000, 0);
		Init();
		UIPlayTween closeTween = closeButton.GetComponent<UIPlayTween>();
		closeTween.tweenTarget = this.gameObject;
		EventDelegate.Add(closeTween.onFinished, CloseButtonClicked);

		SingletonComponent<TutorialManager>.Instance.StartTutorial(TutorialType.SkillTutorial);
	}

	private void CloseButtonClicked()
	{
		DestroyPopup();
	}

	protected override void OnDestroy()
	{
		SingletonComponent<LogManager>.Instance.logAction(2305000, 0);
		base.OnDestroy();
	}
}
