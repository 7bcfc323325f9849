/// <summary>
/// A subscriber to the HouseManager's room events; implement one of the IRoom…Subscriber interfaces to receive them.
/// </summary>
public interface IRoomSubscriber : ISubscriber
{
}
