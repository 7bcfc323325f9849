/*
 * Places this widget flush against one edge of a target widget. Stick finds the midpoint of the
 * target's chosen edge in world space, then moves this object half its own scaled size further out
 * in the same direction. StickForFrames repeats Stick once per frame for a given number of frames.
 * Both widgets are treated as centered on their transform positions.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UIWidget))]
public class StickToWidgetEdge : MonoBehaviour {

	#region enum
	public enum StickDirection
	{
		Left,
		Right,
		Up,
		Down,
	}
	#endregion

	/// <summary>
	/// The target to attach to; it must be assigned before Stick runs, because its transform is
	/// read through TargetTransform.
	/// </summary>
	public UIWidget targetWidget;
	[SerializeField]
	StickDirection stickDirection = StickDirection.Right;

	Transform selfTransform;
	UIWidget selfWidget;
	Transform targetTransform;

	#region properties & operators
	Transform SelfTransform
	{
		get 
		{
			if (selfTransform == null)
			{
				selfTransform = transform;
			}
			return selfTransform;
		}
	}

	UIWidget SelfWidget
	{
		get 
		{
			if (selfWidget == null)
			{
				selfWidget = GetComponent<UIWidget>();
			}
			return selfWidget;
		}
	}

	/// <summary>
	/// Caches the target's transform on first use, so reassigning targetWidget afterwards keeps the
	/// old transform.
	/// </summary>
	Transform TargetTransform
	{
		get 
		{
			if (targetTransform == null)
			{
				targetTransform = targetWidget.transform;
			}
			return targetTransform;
		}
	}

	/// <summary>
	/// Returns this so that a call to Stick or StickForFrames can be chained.
	/// </summary>
	public StickToWidgetEdge SetStickDirection(StickDirection direction)
	{
		stickDirection = direction;
		return this;
	}
	#endregion

    [ContextMenu("Stick")]
	public void Stick()
	{
		// For example, with a target 100 wide at scale 1 and this widget 40 wide, Right places
		// this object at target x + 50 + 20.
		Vector3 edgeWorldPositionOfTarget = GetEdgeWorldPositionOfTarget(stickDirection);
		switch (stickDirection)
		{
		    case StickDirection.Down:
			    edgeWorldPositionOfTarget.y -= GetRealSizeOfSelfWidget().y/2;
			    break;
		    case StickDirection.Left:
			    edgeWorldPositionOfTarget.x -= GetRealSizeOfSelfWidget().x/2;
			    break;
		    case StickDirection.Right:
			    edgeWorldPositionOfTarget.x += GetRealSizeOfSelfWidget().x/2;
			    break;
		    case StickDirection.Up:
			    edgeWorldPositionOfTarget.y += GetRealSizeOfSelfWidget().y/2;
			    break;
		    default:
		        LogManager.Instance.logError("Unhandled direction: " + stickDirection);
			    break;
		}
		SelfTransform.position = edgeWorldPositionOfTarget;
	}

	public Coroutine StickForFrames(int frames)
	{
		return StartCoroutine(StickForFramesRoutine(frames));
	}

	#region helpers
	/// <summary>
	/// Returns the midpoint of the target's chosen edge, using half its width or height times its
	/// lossy scale. An unhandled direction is logged and returns the world origin.
	/// </summary>
	Vector3 GetEdgeWorldPositionOfTarget(StickDirection edgeDirection)
	{
		switch (edgeDirection)
		{
			case StickDirection.Down:
				Vector3 downPosition = TargetTransform.position;
				downPosition.y -= targetWidget.height/2f * TargetTransform.lossyScale.y;
				return downPosition;
			case StickDirection.Left:
				Vector3 leftPosition = TargetTransform.position;
				leftPosition.x -= targetWidget.width/2f * TargetTransform.lossyScale.x;
				return leftPosition;
			case StickDirection.Right:
				Vector3 rightPosition = TargetTransform.position;
				rightPosition.x += targetWidget.width/2f * TargetTransform.lossyScale.x;
				return rightPosition;
			case StickDirection.Up:
				Vector3 upPosition = TargetTransform.position;
				upPosition.y += targetWidget.height/2f * TargetTransform.lossyScale.y;
				return upPosition;
			default:
			    LogManager.Instance.logError("Unhandled direction: " + edgeDirection);
				return Vector3.zero;
		}
	}

	/// <summary>
	/// This widget's size in world units; z is left at 0.
	/// </summary>
	private Vector3 GetRealSizeOfSelfWidget()
	{
		return new Vector3(SelfWidget.width * SelfTransform.lossyScale.x, SelfWidget.height * SelfTransform.lossyScale.y);
	}

	IEnumerator StickForFramesRoutine(int frames)
	{
		// Post-decrement: a count of 3 runs Stick three times, and zero or a negative count runs
		// it not at all.
		while (frames-- > 0)
		{
			Stick();
			yield return null;
		}
	}
	#endregion
}
