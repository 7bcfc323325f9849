/// <summary>
/// Custom Wardrobe button states
/// </summary>
public enum WardrobeButtonState
{
    /// <summary>
    /// Normal is 0, so an unset state reads as Normal.
    /// </summary>
    Normal = 0,
    Tried = 1
}
