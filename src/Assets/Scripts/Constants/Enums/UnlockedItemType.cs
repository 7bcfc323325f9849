/// <summary>
/// Item Types that can be unlocked from UnlockItemsPopup
/// </summary>
public enum UnlockedItemType
{
    /// <summary>
    /// Decoration is 0, so an unset field reads as Decoration, not as no item.
    /// </summary>
    Decoration,
    Dress,
    BodyPart,
    CustomSet
}
