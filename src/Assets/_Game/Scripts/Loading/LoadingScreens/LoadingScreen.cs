/*
 * Shows itself and its children, loads a scene asynchronously and copies its progress to a child
 * progress bar every 0.1 s.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScreen : MonoBehaviour
{
	public void LoadNextLevel(string nextLevel)
	{
		StartCoroutine(DisplayLoadingScreen(nextLevel));
	}

	private IEnumerator DisplayLoadingScreen(string level)
	{
		base.gameObject.SetActive(true);
		int childCount = base.transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			base.transform.GetChild(i).gameObject.SetActive(true);
		}
		AsyncOperation status = SceneManager.LoadSceneAsync(level);
		UIProgressBar progressBar = Object.FindObjectOfType<LoadingScreen>().GetComponentInChildren<UIProgressBar>();
		// Unity's async load stops at 0.9 until the scene activates, so that value ends the wait
		// and hides the screen.
		while (!status.isDone && status.progress < 0.9f)
		{
			progressBar.value = status.progress;
			yield return new WaitForSeconds(0.1f);
		}
		base.gameObject.SetActive(false);
		yield return null;
	}
}
