/// <summary>
/// Screen direction, used to point arrows and fingers of the UI at an object.
/// </summary>
public enum DirectionType
{
    /// <summary>
    /// Center is the value 0, so an unset direction points at the object itself.
    /// </summary>
    Center,
    Up,
    Down,
    Left,
    Right,
    UpLeft,
    UpRight,
    DownLeft,
    DownRight
}
