/// <summary>
/// Three ways to filter screenshots: by name, by minimum id, or without thumbnail.
/// </summary>
public enum ScreenShotFilterType
{
    Name,
    MinId,
    NoThumbnail
}
