using UnityEngine;

/// <summary>
/// base class for components that subscribe to events.
/// the way to use this class in a new component Foo is to:
/// 		public class Foo : SubscriberBase, ISubscriber {
/// Then add the subscriptions in the "Subscribe()" and remove them in "CancelSubscription()".
/// Call Init() to subscribe; the subscription is cancelled on destroy unless the application is quitting.
/// </summary>
public class SubscriberBase : MonoBehaviour 
{
	protected bool isQuiting;

	protected virtual void Init() 
	{
		// A component that does not implement ISubscriber neither subscribes nor cancels.
		ISubscriber subscriber = this as ISubscriber;
		if (subscriber != null) { subscriber.Subscribe(); }
	}
	protected virtual void OnApplicationQuit() 
	{
		isQuiting = true;
	}
	protected virtual void OnDestroy() 
	{
		// Unity calls OnApplicationQuit before OnDestroy when quitting, so subscriptions are not
		// cancelled during shutdown.
		if (!isQuiting) 
		{
			ISubscriber subscriber = this as ISubscriber;
			if (subscriber != null) { subscriber.CancelSubscription(); }
		}
	}
}
