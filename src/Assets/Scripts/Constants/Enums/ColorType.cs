/// <summary>
/// The colour chosen for a multi-colour item; None keeps the item's own colours.
/// </summary>
public enum ColorType
{
    /// <summary>
    /// None is the value 0, so an unset colour field keeps the item's own colours.
    /// </summary>
    None,
    Color1,
    Color2,
    Color3
}
