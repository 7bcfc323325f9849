/*
 * Removes the current loading screen a set number of seconds after this object starts, then
 * removes itself.
 */
using System.Collections;
using UnityEngine;

public class SceneLoadedAfterSeconds : MonoBehaviour
{
	[SerializeField]
	private float toWaitSeconds = 1f;

	private IEnumerator Start()
	{
		yield return new WaitForSeconds(toWaitSeconds);
		if (LoadingScreenUI.currentLoading != null)
		{
			LoadingScreenUI.currentLoading.RemoveLoadingScreen();
		}
		Util.SafetyDestroyComponent(this);
	}
}
