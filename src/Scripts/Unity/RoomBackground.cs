/*
 * Stores a room's floor and wall tile ids and its width for JSON. CheckXml requires both ids to be
 * positive and the width to be at least 10.
 */
using UnityEngine;
using Newtonsoft.Json;

public class RoomBackground {
    [JsonProperty("fti")]
    public int FloorTileId;

    [JsonProperty("wti")]
    public int WallTileId;

    [JsonProperty("w")]
    public int Width;

    public bool CheckXml() {
        return WallTileId > 0 && FloorTileId > 0 && Width >= 10;
    }

    public void SetProperties(int floorTileId, int wallTileId, int width) {
        FloorTileId = floorTileId;
        WallTileId = wallTileId;
        Width = width;
    }
}
