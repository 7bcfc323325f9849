/// <summary>
/// Told by the HouseManager when the player moves to another room.
/// </summary>
public interface IActiveRoomChangeSubscriber : IRoomSubscriber
{
    void OnActiveRoomChange(RoomInfo roomInfo);
}
