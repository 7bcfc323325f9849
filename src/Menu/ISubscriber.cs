/// <summary>
/// A component that subscribes to a manager's events and cancels the subscription when it goes away.
/// </summary>
public interface ISubscriber
{
    void Subscribe();

    void CancelSubscription();
}
