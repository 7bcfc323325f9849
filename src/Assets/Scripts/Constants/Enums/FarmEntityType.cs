/// <summary>
/// The kind of a farm entity: FarmEntityFactory makes the matching FarmEntityBase for each.
/// </summary>
public enum FarmEntityType
{
    /// <summary>
    /// None is the value 0, so an unset entity type has no matching kind.
    /// </summary>
    None,
    Plot,
    Seed,
    Tree,
    Animal,
    Decoration
}
