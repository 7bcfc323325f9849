/// <summary>
/// Where a part worn by the character stands: owned, only tried on in the style shop, or not shown.
/// </summary>
public enum CharacterPartState
{
    /// <summary>
    /// Inactive is the value 0, so a part whose state was never set is not shown.
    /// </summary>
    Inactive,
    Tried,
    Bought
}
