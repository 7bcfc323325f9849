/// <summary>
/// The kind of an item (ItemInfo.Type): which collection holds it and which manager owns it.
/// </summary>
public enum GeneralItemType
{
    None,
    Decoration,
    GenericDecoration,
    TiledItem,
    Dress,
    BodyPart,
    CustomizableItemSet,
    AnimatableItem,
    Collectible,
    FarmEntity,

    DecorationItem = Decoration
}
