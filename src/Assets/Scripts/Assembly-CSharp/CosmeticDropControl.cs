/*
 * Removes a physics-driven sprite drop once it comes to rest or is clicked. It freezes the
 * rigidbody, drifts the sprite up two units while fading it, then destroys the game object. A
 * click also starts the same removal on each linked drop, with a random delay. Every input
 * callback except OnClick is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CosmeticDropControl : MonoBehaviour, IUserIntractable
{
	public List<CosmeticDropControl> linkedDrops;

	private bool isQuitting;

	private Rigidbody selfRigidbody;

	public void OnClick()
	{
		// Linked drops fire only if this drop was not already leaving, so a second click starts no
		// new chain; each linked drop waits 0 to 0.4 s.
		if (EaseOut(0f) && linkedDrops != null)
		{
			foreach (CosmeticDropControl linkedDrop in linkedDrops)
			{
				linkedDrop.EaseOut(Random.Range(0f, 0.4f));
			}
		}
	}

	public void OnDown()
	{
	}

	public void OnDrag(Touch touch, bool exceedClickTreshold)
	{
	}

	public void OnHold()
	{
	}

	public void OnUp()
	{
	}

	/// <summary>
	/// Returns false if removal already began, so the coroutine runs once per drop. Making the
	/// rigidbody kinematic stops physics from moving it during the drift.
	/// </summary>
	public bool EaseOut(float delay)
	{
		if (isQuitting)
		{
			return false;
		}
		isQuitting = true;
		GetComponent<Rigidbody>().isKinematic = true;
		StartCoroutine(EaseOutRoutine(delay));
		return true;
	}

	private IEnumerator EaseOutRoutine(float delay)
	{
		yield return new WaitForSeconds(delay);
		Transform selfTransform = base.transform;
		Vector3 beginningPosition = selfTransform.position;
		Vector3 targetPosition = beginningPosition + Vector3.up * 2f;
		float totalDistance = (targetPosition - beginningPosition).magnitude;
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		// Each frame closes 15% of the remaining gap, so 2 × 0.85^n falls below 0.01 after 33
		// frames. Alpha is one minus the fraction travelled: 0.85 after the first frame.
		while (Vector3.Distance(selfTransform.position, targetPosition) > 0.01f)
		{
			selfTransform.position = Vector3.Lerp(selfTransform.position, targetPosition, 0.15f);
			sr.color = new Color(1f, 1f, 1f, 1f - (base.transform.position - beginningPosition).magnitude / totalDistance);
			yield return null;
		}
		Object.Destroy(base.gameObject);
	}

	private void Start()
	{
		selfRigidbody = GetComponent<Rigidbody>();
	}

	private void Update()
	{
		// The rigidbody is cached in Start, which Unity runs before the first Update; a velocity
		// of exactly zero starts the removal with no delay.
		if (selfRigidbody.velocity.magnitude == 0f && !isQuitting)
		{
			EaseOut(0f);
		}
	}
}
