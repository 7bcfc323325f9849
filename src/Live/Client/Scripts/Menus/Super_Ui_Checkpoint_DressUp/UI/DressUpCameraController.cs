/*
 * Moves the dress-up camera to a preset local position for each UI category, easing toward it over
 * several frames. Start maps each camera state to its inspector position. CategoryChanged
 * translates a category name through DressUpConstants.categoryStateDict and ignores unknown names.
 * ChangeState restarts the easing coroutine only when the state actually changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DressUpCameraController : MonoBehaviour
{
	public Camera targetCamera;                  // Target Camera

	public Vector3 camPosBottom;                       // Feet
	public Vector3 camPosClose;                        // Face
	public Vector3 camPosEye;                        // Eye
	public Vector3 camPosFar;                          // Hands --> far distance
	public Vector3 camPosHair;                     // Hair
	public Vector3 camPosHat;                          // Head

	private Coroutine activeCoroutine;                 // Store active coroutine
	private readonly Dictionary<DressUpCameraState, Vector3> cameraOptions = new Dictionary<DressUpCameraState, Vector3>();     // Dictionary of camera optionss
	/// <summary>
	/// Starts as Far, so a first request for a Far category (Costume, Skin, Random, Reset) does not
	/// move the camera.
	/// </summary>
	private DressUpCameraState currentState = DressUpCameraState.Far;		   // Current State for optimizing

	// UI Callback ----------------------------------------
	public void CategoryChanged(string categoryName)
	{
		if (DressUpConstants.categoryStateDict.ContainsKey(categoryName))
		{
			ChangeState(DressUpConstants.categoryStateDict[categoryName]);
		}
	}
	// ---------------------------------------------------------------------------

	private void ChangeState(DressUpCameraState targetState)
	{
		if (currentState != targetState)
		{
			Vector3 targetCamPos = targetCamera.transform.localPosition;

			// A state without a preset keeps the current position, so the coroutine starts but
			// finishes immediately.
			if (cameraOptions.ContainsKey(targetState))
			{
				targetCamPos = cameraOptions[targetState];
			}

			// Stopping the previous easing keeps two coroutines from pulling the camera toward
			// different targets.
			if (activeCoroutine != null)
			{
				StopCoroutine(activeCoroutine);
			}

			activeCoroutine = StartCoroutine(UpdateCameraOptions(targetCamPos));
			currentState = targetState;
		}
	}

	private void Start()
	{
		if (targetCamera == null)
		{
			targetCamera = Camera.main;
		}

		cameraOptions.Add(DressUpCameraState.Close, camPosClose);
		cameraOptions.Add(DressUpCameraState.Far, camPosFar);
		cameraOptions.Add(DressUpCameraState.Bottom, camPosBottom);
		cameraOptions.Add(DressUpCameraState.Hat, camPosHat);
		cameraOptions.Add(DressUpCameraState.Eye, camPosEye);
		cameraOptions.Add(DressUpCameraState.Hair, camPosHair);
	}

	/// <summary>
	/// Lerp to goal vector
	/// </summary>
	/// <param name="to">Goal</param>
	/// <returns></returns>
	private IEnumerator UpdateCameraOptions(Vector3 to)
	{
		while (true)
		{
			// Each frame covers Time.deltaTime * 2 of the remaining distance, about 3.3% at 60
			// fps. Motion slows near the target and stops within 0.001 units of it.
			targetCamera.transform.localPosition = Vector3.Lerp(targetCamera.transform.localPosition, to, Time.deltaTime * 2f);

			if (targetCamera.transform.localPosition == to  || Vector3.Distance(targetCamera.transform.localPosition, to) <= 0.001f)
			{
				break;
			}

			yield return new WaitForEndOfFrame();
		}
	}
}
