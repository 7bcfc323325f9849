/// <summary>
/// Direction the camera is scrolling to.
/// </summary>
public enum CameraDirection
{
    None,
    Left,
    Center,
    Right
}
