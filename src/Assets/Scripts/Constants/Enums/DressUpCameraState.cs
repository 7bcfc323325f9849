/// <summary>
/// Camera framings of the dress-up menu: the part of the character the camera zooms to.
/// </summary>
public enum DressUpCameraState
{
    /// <summary>
    /// Far is the value 0, so an unset camera state is the wide framing.
    /// </summary>
    Far,
    Close,
    Bottom,
    Hat,
    Eye,
    Hair
}
