/// <summary>
/// A part put on the character for an animation only (a tool in the hand, a prop), never bought nor kept in the
/// wardrobe: its ItemInfo is of type AnimatableItem.
/// </summary>
public class AnimatableItem : CustomizableItem
{
    public AnimatableItem()
    {
        ItemType = CustomizableItemType.None;
    }
}
