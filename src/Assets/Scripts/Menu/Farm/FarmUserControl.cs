/*
 * Turns raw touches into down, hold, drag, up and click events for farm objects, and keeps the
 * current farm state. Registered as NGUI's fall-through object, it receives OnPress for presses no
 * UI widget takes; OnPress picks the new touch, raycasts for an IUserIntractable under it and
 * calls OnDown, then Update follows that finger each frame until it lifts. Presses on nothing go
 * to an EmptyIntractable, which forwards to the current state's default intractable and turns a
 * click into a walk command.
 */
using System;
using FluxCore;
using UnityEngine;

public class FarmUserControl : MonoBehaviour
{
	// Props
	private const int DefaultFingerId = -100;
	private const float ClickDuration = 0.5f;
	private const float ClickTresholdDistance = 6f;

	private int focusFingerId;
	private float pressedDownDuration;
	/// <summary>
	/// Sum of the tracked finger's per-frame deltas, so motion that returns to its start cancels
	/// out.
	/// </summary>
	private Vector2 focusFingerDeltaPosition = Vector2.zero;
	private bool focusedFingerDeltaPositionTresholdExceed;
	private IUserIntractable onFocusIntractableObject;

	private IFarmState currentFarmState;

	// Singleton
	public static FarmUserControl Instance
	{
		get; private set;
	}
	
	// Unity functions
	private void Awake()
	{
		if(Instance != null)
		{
			LogManager.Instance.logError("Multiple instances of FarmUserControl");
			return;
		}

		Instance = this;

		currentFarmState = new FarmStateDefault();

		focusFingerId = DefaultFingerId;
		resetFocusedData();

		// Fallthrough
		UICamera.fallThrough = this.gameObject;
	}
	
	private void OnDestroy()
	{
		Instance = null;

		if(UICamera.fallThrough == gameObject)
		{
			UICamera.fallThrough = null;
		}
	}

	private void Update()
	{
		if(focusFingerId != DefaultFingerId)
		{
			pressedDownDuration += Time.deltaTime;
			if(doesTouchByFingerIdExists(focusFingerId))
			{
				Touch touch = getTouchByFingerId(focusFingerId);
				focusFingerDeltaPosition += touch.deltaPosition;
				// Example: a finger held for 0.6 s gets OnHold on every frame after the first 0.5
				// s and cannot produce a click on release.
				if(pressedDownDuration > ClickDuration)
				{
					onFocusIntractableObject.OnHold();
				}

				// The flag latches: once the summed drift passes 6 pixels, the press counts as a
				// drag even if the finger comes back.
				if(!focusedFingerDeltaPositionTresholdExceed && focusFingerDeltaPosition.magnitude > ClickTresholdDistance)
				{
					focusedFingerDeltaPositionTresholdExceed = true;
				}

				if(touch.deltaPosition != Vector2.zero)
				{
					onFocusIntractableObject.OnDrag(touch, focusedFingerDeltaPositionTresholdExceed);
				}
			}
			else
			{
				// If been let up
				onFocusIntractableObject.OnUp();

				// A touch lifted after 0.3 s with 4 pixels of drift fires OnUp then OnClick; with
				// 8 pixels of drift it fires only OnUp.
				if(pressedDownDuration <= ClickDuration && !focusedFingerDeltaPositionTresholdExceed)
				{
					onFocusIntractableObject.OnClick();
				}

				resetFocusedData();
			}
		}
	}

	public void OnPress(bool isPressed)
	{
		if(isPressed)
		{
			if(doesTouchByPhaseExists(TouchPhase.Began))
			{
				resetFocusedData();

				Touch firstTouch = getTouchByPhase(TouchPhase.Began);
				focusFingerId = firstTouch.fingerId;

				RaycastHit depthRayHit;

				// Only colliders within 200 units of the camera count, and the hit collider must
				// have an attached Rigidbody that carries the IUserIntractable.
				bool rayHit = Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(firstTouch.position.x,
				                              firstTouch.position.y, 0f)), out depthRayHit, 200f);

				if( rayHit &&
				    depthRayHit.collider.attachedRigidbody != null &&
				    depthRayHit.collider.attachedRigidbody.GetComponent<IUserIntractable>() != null)
				{
					onFocusIntractableObject = depthRayHit.collider.attachedRigidbody.GetComponent<IUserIntractable>();
				}
				else
				{
					onFocusIntractableObject = getCurrentStateEmptyIntractable();
				}
				onFocusIntractableObject.OnDown();
			}
		}
	}

	public void OnDragStart()
	{
	}

	public void OnDragOver()
	{
	}

	public void OnDrag(Vector2 delta)
	{
	}

	public void OnClick()
	{
	}

	// Farmstates
	public void processStateInput(FarmStateInput farmStateInput)
	{
		// An EmptyIntractable is bound to the state it was created with, so when input changes the
		// state it is swapped for the new state's default intractable; a focused real object is
		// kept.
		bool emptyIntractableSwap = onFocusIntractableObject.GetType() == typeof(EmptyIntractable);
		IFarmState oldFarmState = currentFarmState;

		currentFarmState = currentFarmState.processInput(farmStateInput);

		if(oldFarmState != currentFarmState && emptyIntractableSwap)
		{
			onFocusIntractableObject = currentFarmState.getDefaultUserIntractable();
		}
	}

	// Helpers
	private void resetFocusedData()
	{
		focusFingerId = DefaultFingerId;
		onFocusIntractableObject = getCurrentStateEmptyIntractable();
		pressedDownDuration = 0f;
		focusFingerDeltaPosition = Vector2.zero;
		focusedFingerDeltaPositionTresholdExceed = false;
	}

	private Touch getTouchByPredicate(Func<Touch, bool> predicate)
	{
		for (int i = 0, count = Input.touchCount; i < count; i++)
		{
			if (predicate(Input.GetTouch(i)))
			{
				return Input.GetTouch(i);
			}
		}

		// No match gives a default Touch, so callers check the matching Exists helper first.
		return new Touch();
	}

	private bool doesTouchByPredicateExists(Func<Touch, bool> predicate)
	{
		for (int i = 0, count = Input.touchCount; i < count; i++)
		{
			if (predicate(Input.GetTouch(i)))
			{
				return true;
			}
		}

		return false;
	}

	private Touch getTouchByPhase(TouchPhase touchPhase)
	{
		return getTouchByPredicate(t => t.phase == touchPhase);
	}

	private Touch getTouchByFingerId(int fingerId)
	{
		return getTouchByPredicate(t => t.fingerId == fingerId);
	}

	private bool doesTouchByPhaseExists(TouchPhase touchPhase)
	{
		return doesTouchByPredicateExists(t => t.phase == touchPhase);
	}

	private bool doesTouchByFingerIdExists(int fingerId)
	{
		return doesTouchByPredicateExists(t => t.fingerId == fingerId);
	}

	private EmptyIntractable getCurrentStateEmptyIntractable()
	{
		return new EmptyIntractable(currentFarmState);
	}

	// Helper Class
	private class EmptyIntractable : IUserIntractable
	{
		private IFarmState targetState;

		public EmptyIntractable(IFarmState targetState)
		{
			this.targetState = targetState;
		}
		
		public void OnDown()
		{
			targetState.getDefaultUserIntractable().OnDown();
		}
	
		public void OnUp()
		{
			targetState.getDefaultUserIntractable().OnUp();
		}

		public void OnClick()
		{
			targetState.getDefaultUserIntractable().OnClick();
			
			// WALK
			Collider mapCollider = GameObject.FindObjectOfType<AstarPath>().GetComponentInChildren<Collider>();
			RaycastHit hit;
			if(mapCollider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 200f))
			{
				FarmPlayerController.Instance.DoFarmCommand(new FarmCommand(hit.point, null));
			}
		}

		public void OnDrag(Touch touch, bool exceedClickTreshold)
		{
			targetState.getDefaultUserIntractable().OnDrag(touch, exceedClickTreshold);
		}

		public void OnHold()
		{
			targetState.getDefaultUserIntractable().OnHold();
		}
	}
}
