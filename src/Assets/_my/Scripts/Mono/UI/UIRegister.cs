/*
 * Sets up a TweenPosition that slides this UI element MoveDistance units from where it starts, in
 * the chosen direction. The ISubscriber methods register and unregister the object with UIManager
 * under uiType.
 */
using UnityEngine;

[RequireComponent(typeof(UITweener))]
public class UIRegister : BaseUI, ISubscriber {

	public DirectionType actionDirection;
	public UITypes uiType;

	void Start()
	{
		Init();

		TweenPosition selfTweenPos = gameObject.GetComponent<TweenPosition>();
		// The tween starts from the element's position at Start time.
		selfTweenPos.from = transform.localPosition;

		// Diagonal directions move the full distance on both axes. For example, DownLeft from (0,
		// 0) goes to (−600, −600), which is farther than a straight move. An unlisted direction
		// leaves "to" unchanged.
		switch (actionDirection) {
			case DirectionType.Down:
				selfTweenPos.to = new Vector3(transform.localPosition.x, transform.localPosition.y - MoveDistance, transform.localPosition.z);
				break;
			case DirectionType.Up:
				selfTweenPos.to = new Vector3(transform.localPosition.x, transform.localPosition.y + MoveDistance, transform.localPosition.z);
				break;
			case DirectionType.Right:
				selfTweenPos.to = new Vector3(transform.localPosition.x + MoveDistance, transform.localPosition.y, transform.localPosition.z);
				break;
			case DirectionType.Left:
				selfTweenPos.to = new Vector3(transform.localPosition.x - MoveDistance, transform.localPosition.y, transform.localPosition.z);
				break;
			case DirectionType.DownLeft:
				selfTweenPos.to = new Vector3(transform.localPosition.x - MoveDistance, transform.localPosition.y - MoveDistance, transform.localPosition.z);
				break;
			case DirectionType.DownRight:
				selfTweenPos.to = new Vector3(transform.localPosition.x + MoveDistance, transform.localPosition.y - MoveDistance, transform.localPosition.z);
				break;
			case DirectionType.UpLeft:
				selfTweenPos.to = new Vector3(transform.localPosition.x - MoveDistance, transform.localPosition.y + MoveDistance, transform.localPosition.z);
				break;
			case DirectionType.UpRight:
				selfTweenPos.to = new Vector3(transform.localPosition.x + MoveDistance, transform.localPosition.y + MoveDistance, transform.localPosition.z);
				break;
			default:
				break;
		}

		selfTweenPos.duration = 0.3f;
		selfTweenPos.delay = 0.3f;
		// The tween is left disabled, so it does not play until something enables it; when it
		// runs, it moves over 0.3 s after a 0.3 s delay.
		selfTweenPos.enabled = false;
	}

	#region ISubscriber methods

	public void CancelSubscription()
	{
		// Unregisters only while UIManager reports itself active.
		if (ManagerBase<UIManager>.IsManagerActive())
		{
			ManagerBase<UIManager>.Instance.UnregisterClient(uiType, gameObject);
		}
	}

	public void Subscribe()
	{
		ManagerBase<UIManager>.Instance.RegisterClient(uiType, gameObject);
	}

	#endregion

	private const int MoveDistance = 600;
}
