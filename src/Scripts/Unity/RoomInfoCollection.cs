using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The Rooms collection: every room and garden of the house, unlocked one after the other in order of Id.
/// </summary>
[XmlRoot("RoomInfoCollection")]
public class RoomInfoCollection
{
    [XmlArray("Rooms"), XmlArrayItem("RoomInfo")]
    public List<RoomInfo> RoomInfos = new List<RoomInfo>();

    /// <summary>
    /// The first room of the given type, in order of Id, that the player has not unlocked; null when all are.
    /// </summary>
    public RoomInfo GetNextRoom(RoomType roomType)
    {
        RoomInfo next = null;
        foreach (var room in RoomInfos)
        {
            if (room.Type == roomType && !ManagerBase<HouseManager>.Instance.IsRoomUnlocked(room) && (next == null || room.Id < next.Id))
            {
                next = room;
            }
        }
        return next;
    }

    public RoomInfo GetRoomByFileName(string fileName)
    {
        return RoomInfos.Find(r => r.FileName == fileName);
    }

    public List<RoomInfo> GetRoomList(RoomType roomType)
    {
        return RoomInfos.FindAll(r => r.Type == roomType);
    }

    public RoomType GetRoomType(string fileName)
    {
        var room = GetRoomByFileName(fileName);
        return room != null ? room.Type : RoomType.Room;
    }

    public int GetUnlockedRoomCount(RoomType roomType)
    {
        return RoomInfos.FindAll(r => r.Type == roomType && ManagerBase<HouseManager>.Instance.IsRoomUnlocked(r)).Count;
    }
}
