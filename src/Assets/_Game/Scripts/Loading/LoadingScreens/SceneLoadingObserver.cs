/*
 * Holds the loading screen until a scene's loadable objects are ready. A scene calls
 * SetObjectsToLoad once with the expected count. InitializingRoutine polls until that many
 * IsObjectLoaded components exist, then LoadingRoutine polls until each reports ready. Completion,
 * or a 7-second auto-complete, destroys the markers and this component, then removes the loading
 * UI or hides a flasher and ends the scene change.
 */
using System.Collections;
using FluxCore;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoadingObserver : MonoBehaviour
{
	public enum State
	{
		WaitingInitializing,
		Initializing,
		Loading,
		Done
	}

	private readonly float autoCompleteLoadingInSeconds = 7f;

	private Coroutine currentInnerCoroutine;

	public State CurrentState { get; private set; }

	public int HowManyObjectsToLoad { get; private set; }

	public void SetObjectsToLoad(int objectsToLoad)
	{
		// A second call is logged and ignored, so the count stays fixed once waiting starts.
		if (CurrentState != State.WaitingInitializing)
		{
			SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString("Objects to load already provided: ", HowManyObjectsToLoad.ToString(), " CurrentState: ", CurrentState.ToString()), LogPriority.High, "SceneLoadingObserver", "SetObjectsToLoad");
			return;
		}
		HowManyObjectsToLoad = objectsToLoad;
		CurrentState = State.Initializing;
		currentInnerCoroutine = StartCoroutine(InitializingRoutine());
		StartCoroutine("AutoCompleteRoutine");
	}

	private IEnumerator AutoCompleteRoutine()
	{
		yield return new WaitForSeconds(autoCompleteLoadingInSeconds);
		Scene scene = SceneManager.GetActiveScene();
		SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString("Waited for: ", autoCompleteLoadingInSeconds.ToString(), " seconds. Completing Loading!", scene.name), LogPriority.High, "SceneLoadingObserver", "AutoCompleteRoutine");
		// Stops whichever phase is running so it cannot finish after the auto-complete.
		if (currentInnerCoroutine != null)
		{
			StopCoroutine(currentInnerCoroutine);
		}
		foreach (IsObjectLoaded t in Object.FindObjectsOfType<IsObjectLoaded>())
		{
			Util.SafetyDestroyComponent(t);
		}
		Util.SafetyDestroyComponent(this);
		RemoveLoadingUI();
	}

	private IEnumerator InitializingRoutine()
	{
		while (true)
		{
			// A count of 0 passes on the first check.
			if (Object.FindObjectsOfType<IsObjectLoaded>().Length >= HowManyObjectsToLoad)
			{
				break;
			}
			yield return new WaitForSeconds(0.1f);
		}
		CurrentState = State.Loading;
		currentInnerCoroutine = StartCoroutine(LoadingRoutine());
	}

	private IEnumerator LoadingRoutine()
	{
		// Snapshot of the markers found now; any created later are not waited on.
		IsObjectLoaded[] toWaitObjects = Object.FindObjectsOfType<IsObjectLoaded>();
		while (true)
		{
			bool result = true;
			foreach (IsObjectLoaded isObjectLoaded in toWaitObjects)
			{
				// Stops at the first unready object and rechecks every 0.1 s.
				result &= isObjectLoaded.IsReady();
				if (!result)
				{
					break;
				}
			}
			if (result)
			{
				break;
			}
			yield return new WaitForSeconds(0.1f);
		}
		CurrentState = State.Done;
		foreach (IsObjectLoaded t in toWaitObjects)
		{
			Util.SafetyDestroyComponent(t);
		}
		Util.SafetyDestroyComponent(this);
		RemoveLoadingUI();
	}

	private void RemoveLoadingUI()
	{
		if (LoadingScreenUI.currentLoading != null)
		{
			LoadingScreenUI.currentLoading.RemoveLoadingScreen();
		}
		else
		{
			FlasherUI flasherUI = Object.FindObjectOfType<FlasherUI>();
			if (flasherUI != null)
			{
				flasherUI.HideFlasher();
			}
		}
		ManagerBase<GameManager>.Instance.OnSceneChange(false);
	}
}
