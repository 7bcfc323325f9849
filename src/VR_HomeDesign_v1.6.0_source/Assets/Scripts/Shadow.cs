/*
 * Fits a sprite shadow under a box collider. It scales the sprite to the collider's footprint,
 * places it at a fixed height at the collider's center, and fades and shrinks it as the target
 * rises. Start waits for a collider, records its extents as the resting reference, and records the
 * rotation to hold. It then waits for the target to be active before running UpdateShadow once.
 */
using UnityEngine;
using System.Collections;

public class Shadow : MonoBehaviour
{
	private SpriteRenderer selfSpriteRenderer;

	public BoxCollider targetBoxCollider;
	public float floorAlpha = 150f;
	public float airAlpha = 40f;
	public float airScale = 0.5f;

	public float sizeDifferenceFactor = 1f;
	public float shadowUpwardOffset = 0.06f;

	/// <summary>
	/// Captured in Start; its y is compared with the target's y position to measure how high the
	/// target is above rest.
	/// </summary>
	private Vector3 modelExtents;
	private Quaternion selfRotation;
	private bool selfRotationIsSet;

	private Transform targetTransform;

	private SpriteRenderer SelfSpriteRenderer
	{
		get
		{
			if (selfSpriteRenderer == null)
			{
				selfSpriteRenderer = GetComponent<SpriteRenderer>();
			}
			return selfSpriteRenderer;
		}
	}

	/// <summary>
	/// Fixes the world rotation from a local angle so that UpdateShadow restores it; Start then
	/// keeps this rotation instead of reading the current one.
	/// </summary>
	public void SetSelfRotationWithLocal(Vector3 localEularAngles)
	{
		transform.localEulerAngles = localEularAngles;
		selfRotation = transform.rotation;
		selfRotationIsSet = true;
	}

	public void SetTargetBoxCollider(BoxCollider collider)
	{
		targetBoxCollider = collider;
		targetTransform = targetBoxCollider.transform;
	}

	[ContextMenu("Update Position")]
	public void UpdateShadow()
	{
		if (targetBoxCollider == null || targetTransform == null)
		{
			return;
		}

		if (!targetTransform.gameObject.activeInHierarchy)
		{
			return;
		}

		Vector3 modelExtents = targetBoxCollider.bounds.extents;
		Vector3 spriteExtents = SelfSpriteRenderer.sprite.bounds.extents;
		float airHeight = 0.3f;
		// Each axis divides out the current world scale, then maps the collider's x and z extents
		// onto the sprite's x and y extents. The Lerp shrinks the shadow toward airScale as the
		// height above rest goes from 0 to 0.3, and it clamps beyond that range. For example, 0.15
		// above rest with airScale 0.5 gives a factor of 0.75.
		transform.localScale = new Vector3(transform.localScale.x * (1f / transform.lossyScale.x) * (modelExtents.x / spriteExtents.x) * sizeDifferenceFactor * Mathf.Lerp(1f,airScale,(targetTransform.position.y - this.modelExtents.y)/airHeight),
			transform.localScale.y * (1f / transform.lossyScale.y) * (modelExtents.z / spriteExtents.y) * sizeDifferenceFactor * Mathf.Lerp(1f,airScale,(targetTransform.position.y - this.modelExtents.y)/airHeight),
			transform.localScale.z * (1f / transform.lossyScale.z));
		transform.rotation = selfRotation;
		// The shadow sits at a fixed world height, not at the collider's bottom.
		transform.position = new Vector3(targetBoxCollider.bounds.center.x, shadowUpwardOffset, targetBoxCollider.bounds.center.z);
		Color color = SelfSpriteRenderer.color;
		// The alpha values are on a 0–255 scale and are divided down. For example, at rest the
		// alpha is 150/255, and at 0.3 or more above rest it is 40/255.
		color.a = Mathf.Lerp(floorAlpha,airAlpha,(targetTransform.position.y - this.modelExtents.y)/airHeight) / 255f;
		SelfSpriteRenderer.color = color;
	}

	private IEnumerator Start()
	{
		yield return new WaitUntil(() => targetBoxCollider != null);
		targetTransform = targetBoxCollider.transform;
		modelExtents = targetBoxCollider.bounds.extents;
		
		if (!selfRotationIsSet)
		{
			selfRotation = transform.rotation;
		}

		yield return new WaitUntil(() => targetTransform != null && targetTransform.gameObject.activeInHierarchy);
		UpdateShadow();
	}
}
