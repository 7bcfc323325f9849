/*
 * Flag an object sets once it has loaded; SceneLoadingObserver counts and polls these.
 */
using UnityEngine;

public class IsObjectLoaded : MonoBehaviour
{
	private bool isObjectLoaded;

	public bool IsReady()
	{
		return isObjectLoaded;
	}

	public void SetReady()
	{
		isObjectLoaded = true;
	}
}
