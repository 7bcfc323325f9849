/// <summary>
/// What an item's Filter names: the menu category and room it is listed under, or the sub-type of a wardrobe item.
/// </summary>
public enum FilterType
{
    /// <summary>
    /// CategoryName is the value 0, so an unset filter names a menu category.
    /// </summary>
    CategoryName,
    RoomName,
    DressType,
    BodyPartType,
    CustomizableItemSetType
}
