/// <summary>
/// Custom Storage Button States
/// </summary>
public enum StorageButtonState
{
    /// <summary>
    /// Normal is 0, so an unset button state reads as Normal.
    /// </summary>
    Normal = 0,
    Restricted = 1
}
