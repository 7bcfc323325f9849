using System;
using UnityEngine;

public class TouchReceiver : BaseUI, ITouchSubscriber {
	public TouchReceiver()
	{}

	// Event for other classes can be subscribed
	public event Action OnClick;

	// <summary>
	// This should be overriden on inherited classes
	// </summary>
	#region ISubscriber implementation

	public virtual void CancelSubscription()
	{
		// Make sure TouchManager singleton instance is still active 
		if (ManagerBase<TouchManager>.IsManagerActive()) {
			// Cancelling does nothing once the TouchManager is no longer active.
			ManagerBase<TouchManager>.Instance.RemoveTouchReceiver(gameObject);
		}
	}

	public virtual void Subscribe()
	{
		ManagerBase<TouchManager>.Instance.AddTouchReceiver(gameObject);
	}

	#endregion

	#region ITouchSubscriber implementation

	/// <summary>
	/// This is called for every touch phase the TouchManager passes on, not only when the touch
	/// ends.
	/// </summary>
	public virtual void TouchDetected(Touch touch)
	{
		// Execute event		
		if (OnClick != null) {
			OnClick();
		}
	}

	#endregion
}
