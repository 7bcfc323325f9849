/// <summary>
/// The kind of a set of customizable items worn together.
/// </summary>
public enum CustomizableItemSetType
{
    /// <summary>
    /// Costume is the only kind and the value 0, so every set reads as one.
    /// </summary>
    Costume
}
