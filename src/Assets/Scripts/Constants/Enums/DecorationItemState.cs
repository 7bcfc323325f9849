/// <summary>
/// State of a placed decoration item in the room.
/// </summary>
public enum DecorationItemState
{
    /// <summary>
    /// Normal is the value 0, so a new item starts outside drag mode and animation.
    /// </summary>
    Normal,
    DragMode,
    PlayingAnimation,
    DiscardInteraction
}
