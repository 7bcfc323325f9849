using System.Collections.Generic;
using System.Xml.Serialization;
using com.calnero.requirements;

/// <summary>
/// The base of every item the player can own (decorations, tiled items, wardrobe items, farm entities): its
/// ItemInfo and the filters that list it under a menu category or room.
/// </summary>
public abstract class ItemBase
{
    public ItemInfo ItemInfo;

    [XmlArray("Filters"), XmlArrayItem("Filter")]
    public List<Filter> Filters = new List<Filter>();

    private static readonly RequirementController requirementController = new RequirementController();

    public bool IsMultiColorItem()
    {
        return ItemInfo != null && ItemInfo.MultiColorDetails.Count > 0;
    }

    public MultiColorDetail GetMultiColorDetail(ColorType colorType)
    {
        return ItemInfo != null ? ItemInfo.GetMultiColorDetail(colorType) : null;
    }

    public List<Filter> GetFilterList(FilterType type)
    {
        return Filters.FindAll(f => f.Type == type);
    }

    /// <summary>
    /// Whether meeting refRequirement is what unlocks this item (one of its requirements is the same).
    /// </summary>
    public bool IsUnlockedWithRequirement(Requirement refRequirement)
    {
        return ItemInfo != null && requirementController.IsUnlockedWithRequirement(ItemInfo.Requirements, refRequirement);
    }
}
