/// <summary>
/// Cached shader types.
/// </summary>
public enum ShaderType
{
    /// <summary>
    /// Values are implicit from 0; inserting a member renumbers every later one.
    /// </summary>
    Unlit,

    UnlitTransparent,

    UnlitColored,

    UnlitTiled,

    // Used on Minigame Backgrounds to change their colors
    Saturation,

    Outlined,

    TransparentZWrite
}
