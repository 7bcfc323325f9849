/// <summary>
/// Told by the HouseManager when a room of the house is unlocked.
/// </summary>
public interface IRoomUnlockSubscriber : IRoomSubscriber
{
    void OnRoomUnlocked(RoomInfo roomInfo);
}
