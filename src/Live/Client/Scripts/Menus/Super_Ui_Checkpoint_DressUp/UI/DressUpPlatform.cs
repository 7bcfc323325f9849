/*
 * Spins the dress-up platform from horizontal touch swipes, with momentum that fades, and can ease
 * it back to its default rotation. LateUpdate turns swipe samples into a rotation speed.
 * TweenToDefaultState locks the platform and stops spinning while it eases, and IsReady reports
 * when that lock is released.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DressUpPlatform : MonoBehaviour
{
	private bool isLocked;
	private float speed = 0;
	private readonly float deceleration = 1.5f;
	private float speedFactor = 2f;
	private readonly List<float> speedList = new List<float>();
	private readonly Vector3 defaultStateRotation = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// Return true if platform is not doing any tweening.
	/// </summary>
	public bool IsReady()
	{
		return !isLocked;
	}

	/// <summary>
	/// Reset rotation speedlist
	/// </summary>
	public void ResetSpeedList()
	{
		speedList.Clear();
	}

	/// <summary>
	/// Reset platform transform to default.
	/// </summary>
	/// <param name="reverseTurn">If true, request will go to opposite direction.</param>
	public void TweenToDefaultState(bool reverseTurn = false)
	{
		if (isLocked == false)
		{
			isLocked = true;
			StartCoroutine(TweenToDefaultStateLoop(reverseTurn));
		}
	}

	private void LateUpdate()
	{
		// Samples the first touch's x delta, scaled by frame time, only when the touch is not over
		// UI. At most the last ten samples are kept.
		if (Input.touchCount > 0)
			if (!UICamera.isOverUI)
				speedList.Add(Input.GetTouch(0).deltaPosition.x * Time.deltaTime);

		if (speedList.Count > 10)
		{
			speedList.RemoveAt(0);
		}

		speed = 0;

		for (int i = 0; i < speedList.Count; i++)
		{
			speed += speedList[i];
		}

		// Speed is the sum of the samples. Below 0.1 in magnitude everything is cleared. Otherwise
		// the oldest sample is pulled toward zero at 1.5 per second, so the spin decays.
		if (Mathf.Abs(speed) < 0.1f)
		{
			speed = 0;
			speedList.Clear();
		}
		else
		{
			if (speed > 0f)
			{
				speedList[0] -= deceleration * Time.deltaTime;
			}
			else if (speed < 0f)
			{
				speedList[0] += deceleration * Time.deltaTime;
			}

			transform.Rotate(Vector3.down * speed * speedFactor);
		}
	}

	private IEnumerator Start()
	{
		yield return null;
		transform.localEulerAngles = defaultStateRotation;
	}

	private IEnumerator TweenToDefaultStateLoop(bool reverseTurn = false)
	{
		Transform selfTransform = transform;
		Vector3 lerpTarget = defaultStateRotation;

		// Above 180 degrees the platform turns on to 360; below, it returns to 0. reverseTurn
		// swaps these, so 270 goes to 0 instead.
		if (selfTransform.eulerAngles.y > 180f)
		{
			lerpTarget.y = (reverseTurn == false) ? 360f : 0f;
		}
		else
		{
			lerpTarget.y = (reverseTurn == false) ? 0f : 360f;
		}

		float oldSpeedFactor = speedFactor;
		// Spinning is off during the tween, and samples taken meanwhile are discarded at the end.
		speedFactor = 0f;

		while (Vector3.Distance(lerpTarget, selfTransform.localEulerAngles) > 0.1f)
		{
			selfTransform.localEulerAngles = Vector3.Lerp(selfTransform.localEulerAngles, lerpTarget, 0.2f);
			yield return new WaitForEndOfFrame();
		}

		selfTransform.localEulerAngles = defaultStateRotation;
		speedList.Clear();
		speedFactor = oldSpeedFactor;
		isLocked = false;
	}
}
