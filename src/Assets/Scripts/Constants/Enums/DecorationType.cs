/// <summary>
/// Where a decoration stands in a room.
/// </summary>
public enum DecorationType
{
    /// <summary>
    /// Normal is the value 0, so an unset DecorationType field reads as Normal.
    /// </summary>
    Normal,
    Floor,
    FloorDecoration,
    Wall,
    WallDecoration,
    FrameDecoration
}
