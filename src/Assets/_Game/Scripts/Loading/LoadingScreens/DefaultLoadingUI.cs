/*
 * Loading screen that fills a background sprite in over the background tween's duration, then
 * starts the base scene load, and empties it again before removing itself. Progress from the base
 * class drives an eased percentage label and slider. Start must run before LoadNextLevel because
 * the fill divides by the duration it reads.
 */
using System.Collections;
using com.calnero.localization;
using UnityEngine;

public class DefaultLoadingUI : LoadingScreenUI
{
	private string _loadingScene;

	private float _transtionDuration;

	public TweenAlpha BackgroundFx;

	public UISprite BackgroundSprite;

	public TweenAlpha ContentFx;

	public LabelEaseCounter LabelEaseCounter;

	public SliderEase SliderEase;

	protected virtual void AppearFx(float waitAfterSceneLoadTime)
	{
		StartCoroutine(AppearRoutine(waitAfterSceneLoadTime));
	}

	protected virtual void DisappearFx()
	{
		StartCoroutine(DisappearRoutine());
	}

	private IEnumerator AppearRoutine(float waitAfterSceneLoadTime)
	{
		// Clearing only depth during the fill leaves what is already on screen visible around the
		// partly filled sprite; solid-colour clearing returns once it is full.
		GetComponentInChildren<Camera>().clearFlags = CameraClearFlags.Depth;
		float startTime = Time.realtimeSinceStartup;
		float amount = 0f;
		BackgroundSprite.invert = true;
		ContentFx.PlayForward();
		BackgroundFx.PlayForward();
		do
		{
			BackgroundSprite.fillAmount = amount;
			yield return null;
			// Fill is elapsed real time over the duration, so 0.25 s into a 0.5 s tween gives 0.5;
			// real time keeps it moving even when timeScale is 0.
			amount = (Time.realtimeSinceStartup - startTime) / _transtionDuration;
		}
		while (amount < 1f);
		BackgroundSprite.fillAmount = 1f;
		GetComponentInChildren<Camera>().clearFlags = CameraClearFlags.SolidColor;
		// Calls the base LoadNextLevel, since this class's override would start the appear effect
		// again.
		base.LoadNextLevel(_loadingScene, waitAfterSceneLoadTime);
	}

	private IEnumerator DisappearRoutine()
	{
		// Jumps the slider to its target so the bar is not shown mid-ease while fading out.
		SliderEase.FinishInstantly();
		GetComponentInChildren<Camera>().clearFlags = CameraClearFlags.Depth;
		ContentFx.PlayReverse();
		float startTime = Time.realtimeSinceStartup;
		float amount = 1f;
		BackgroundSprite.invert = false;
		BackgroundFx.PlayReverse();
		do
		{
			BackgroundSprite.fillAmount = amount;
			yield return null;
			amount = 1f - (Time.realtimeSinceStartup - startTime) / _transtionDuration;
		}
		while (amount > 0f);
		BackgroundSprite.fillAmount = 0f;
		GetComponentInChildren<Camera>().clearFlags = CameraClearFlags.SolidColor;
		base.RemoveLoadingScreen();
	}

	private string GetFormattedLoadingText(int amount)
	{
		return FluxCore.SingletonComponent<LocalizationManager>.Instance.GetLocalizedString("ui.loading.default.progress", "Amount", amount.ToString());
	}

	private void Start()
	{
		_transtionDuration = BackgroundFx.duration;
	}

	public override void LoadNextLevel(string nextLevel, float waitAfterSceneLoadTime = 1f)
	{
		WaitAfterSceneLoadTime = waitAfterSceneLoadTime;
		_loadingScene = nextLevel;
		AppearFx(waitAfterSceneLoadTime);
	}

	public override void RemoveLoadingScreen()
	{
		DisappearFx();
	}

	protected override void SetProgress(float progress)
	{
		// Zero is the reset sent when loading starts; later values ease toward a rounded-up
		// percentage, so 0.423 shows 43.
		if (progress == 0f)
		{
			LabelEaseCounter.Init(0);
			LabelEaseCounter.SetDisplayFunction(GetFormattedLoadingText);
			SliderEase.Init(0f);
		}
		else
		{
			LabelEaseCounter.SetTarget(Mathf.CeilToInt(progress * 100f));
			SliderEase.SetTarget(progress);
		}
	}
}
