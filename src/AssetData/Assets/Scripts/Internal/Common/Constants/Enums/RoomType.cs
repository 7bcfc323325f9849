/// <summary>
/// Room type for ErrorConstants
/// </summary>
public enum RoomType
{
    /// <summary>
    /// None is 0, so an unset RoomType reads as None.
    /// </summary>
    None = 0,
    Room = 1,
    Garden = 2
}
