namespace FluxCore.DataGenerator
{
    /// <summary>
    /// A room the player has unlocked, kept in FluxCommonData.UnlockedRooms under its file name.
    /// </summary>
    public class FluxUnlockedRoomInfoData
    {
        public string RoomName;
        public string RoomType;
    }
}
