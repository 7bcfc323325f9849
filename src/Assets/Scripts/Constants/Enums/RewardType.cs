/// <summary>
/// Enum type for rewards which can be achieved by various means.
/// </summary>
public enum RewardType
{
    /// <summary>
    /// None is 0, the default; values follow declaration order, so appending keeps existing
    /// numbers.
    /// </summary>
    None,
    Coin,
    Cash,
    Experience,
    Energy,
    Collectible,
    Skill,
    Dress,
    BodyPart,
    Decoration,
    TiledItem,
    CustomSet,
    Need
}
