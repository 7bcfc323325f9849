/// <summary>
/// The kind of a CustomizableItem: set by the constructor of each of its subclasses.
/// </summary>
public enum CustomizableItemType
{
    /// <summary>
    /// None is the value 0: the kind of an item whose constructor set none.
    /// </summary>
    None,
    BodyPart,
    Dress,
    CustomizableItemSet
}
