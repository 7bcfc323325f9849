/*
 * Restart stores its options in a static field and adds this component to the main camera. Start
 * then requests a data sync and, one frame later, destroys the scene's root objects except the
 * main camera. It then optionally cleans the cache, runs PostProcess, applies the AnonId, clears
 * the data syncers and loads "LoadingScene".
 */
using FluxCore;
using FluxCore.DataGenerator;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartGame : MonoBehaviour
{
	public class Options
	{
		public string AnonId = string.Empty;

		public bool CleanCache;

		public Action PostProcess;
	}

	private static RestartGame.Options restartOptions;

	public static void Restart(RestartGame.Options restartOptions = null)
	{
		// Null means defaults: empty AnonId, no cache cleaning and no PostProcess.
		RestartGame.restartOptions = ((restartOptions == null) ? new RestartGame.Options() : restartOptions);
		Camera.main.gameObject.AddComponent<RestartGame>();
	}

	private void DestroyAllObjects()
	{
		GameObject mainCamera = Camera.main.gameObject;
		// Selects root-level objects with no hideFlags, skipping the main camera and three objects
		// excluded by name.
		GameObject[] rootObjects = (from o in UnityEngine.Object.FindObjectsOfType<GameObject>()
		where o != mainCamera && o.transform.parent == null
		where o.hideFlags == HideFlags.None
		where o.name != "UnityFacebookSDKPlugin"
		where o.name != "PlayGames_QueueRunner"
		where o.name != "OneSignalRuntimeObject_KEEP"
		select o).ToArray();
		// Objects without the Manager tag are destroyed first and Manager-tagged ones last.
		GameObject[] nonManagerObjects = rootObjects.Where(o => !o.CompareTag("Manager")).ToArray();
		GameObject[] managerObjects = rootObjects.Where(o => o.CompareTag("Manager")).ToArray();
		foreach (GameObject nonManagerObject in nonManagerObjects)
		{
			try
			{
				// Exceptions are swallowed so one failing destroy does not stop the rest.
				UnityEngine.Object.DestroyImmediate(nonManagerObject);
			}
			catch
			{
			}
		}
		foreach (GameObject managerObject in managerObjects)
		{
			try
			{
				UnityEngine.Object.DestroyImmediate(managerObject);
			}
			catch
			{
			}
		}
		// A second pass removes any root objects still present after the first two loops, for
		// example ones created or unparented while others were being destroyed.
		GameObject[] remainingObjects = (from o in UnityEngine.Object.FindObjectsOfType<GameObject>()
		where o != mainCamera && o.transform.parent == null
		where o.hideFlags == HideFlags.None
		where o.name != "UnityFacebookSDKPlugin"
		where o.name != "PlayGames_QueueRunner"
		where o.name != "OneSignalRuntimeObject_KEEP"
		select o).ToArray();
		foreach (GameObject remainingObject in remainingObjects)
		{
			try
			{
				UnityEngine.Object.DestroyImmediate(remainingObject);
			}
			catch
			{
			}
		}
		if (restartOptions.CleanCache)
		{
			if (Caching.ready)
			{
				if (Caching.CleanCache())
				{
					UnityEngine.Debug.Log("Caching cleared");
				}
				else
				{
					UnityEngine.Debug.Log("Caching cannot cleared");
				}
			}
			else
			{
				UnityEngine.Debug.Log("Caching is not ready");
			}
		}
		if (restartOptions.PostProcess != null)
		{
			restartOptions.PostProcess();
		}
	}

	private void RestartInSameScene()
	{
		this.DestroyAllObjects();
		// An empty AnonId keeps the current identifier.
		if (!string.IsNullOrEmpty(restartOptions.AnonId))
		{
			FluxManager.ChangeFluxUniqueIdentifier(restartOptions.AnonId);
		}
		FluxDataConstants.dataSyncers.Clear();
		SceneManager.LoadScene("LoadingScene");
	}

	private void Start()
	{
		SingletonComponent<DataManager>.Instance.SyncAllData(false, null, 1f);
		// RestartInSameScene runs one frame after the sync is requested.
		this.CallAfterNFrame(1, new Action(this.RestartInSameScene));
	}
}
