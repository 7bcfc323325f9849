/*
 * Explains skills and offers a minigame. Start logs an impression and wires the close tween and
 * the optional play button. OnPlayClicked logs an action for the configured minigame before asking
 * MiniGameManager to load it.
 */
using UnityEngine;
using FluxCore;

public class SkillsHowToPopUp : PopUpBase
{
	public UIButton closeButton;
	public UIButton MinigameButton;
	public Minigame targetMinigame;

	private void CloseButtonClicked()
	{
		DestroyPopup();
	}

	private void OnPlayClicked()
	{
		// Minigames other than the three listed load without an action log.
		switch (targetMinigame)
		{
			case Minigame.FruitCutter:
				SingletonComponent<LogManager>.Instance.logAction(2306020, 0);
				break;
			case Minigame.BasketBall:
				SingletonComponent<LogManager>.Instance.logAction(2306010, 0);
				break;
			case Minigame.PianoTile:
				SingletonComponent<LogManager>.Instance.logAction(2306030, 0);
				break;
		}

		ManagerBase<MiniGameManager>.Instance.LoadMiniGame(targetMinigame);
	}

	void Start()
	{
		SingletonComponent<LogManager>.Instance.logAction(2306000, 0);
		Init();
		UIPlayTween closeTween = closeButton.GetComponent<UIPlayTween>();
		closeTween.tweenTarget = this.gameObject;
		EventDelegate.Add(closeTween.onFinished, CloseButtonClicked);

		if (MinigameButton != null)
		{
			EventDelegate.Add(MinigameButton.onClick, OnPlayClicked);
		}
	}
}
