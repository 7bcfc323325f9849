/// <summary>
/// Told by the HouseManager when the player renames a room.
/// </summary>
public interface IRoomNameSubscriber : IRoomSubscriber
{
    void OnRoomNameChange(string roomFileName, string newDisplayName);
}
