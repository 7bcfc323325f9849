using System.Collections.Generic;

/// <summary>
/// A player data document "Room1", "Room2"...: a room's name, size, floor and wall tiles and the decorations placed in it, by generated id.
/// </summary>
public class FluxRoomData
{
    public string DisplayName;
    public int Width;
    public int FloorTileId;
    public int WallTileId;
    public Dictionary<string, FluxRoomDecorationInfoData> Decors = new Dictionary<string, FluxRoomDecorationInfoData>();
}
