using System.Collections.Generic;
using System.Xml.Serialization;
using com.calnero.requirements;
using com.calnero.xml;

/// <summary>
/// What every item has: its id and name, its kind, its price, its thumbnail, the requirements that unlock it and how
/// many of it the player may own.
/// </summary>
public class ItemInfo
{
    /// <summary>
    /// The part of its price an item sells back for.
    /// </summary>
    public const float SellPriceRatio = 0.5f;

    public int Id;
    public string Name;
    public string Description;
    public string ShortDescription;
    [XmlElement("Type")]
    public GeneralItemType Type;
    public Currency Price = new Currency();
    public SpritePath Thumbnail = new SpritePath();
    /// <summary>
    /// The mesh and materials the item is drawn with.
    /// </summary>
    public ModelInfo ModelInfo = new ModelInfo();
    /// <summary>
    /// The colours a multi-colour item can be worn in; empty for an item of one colour.
    /// </summary>
    [XmlArray("MultiColorDetails"), XmlArrayItem("MultiColorDetail")]
    public List<MultiColorDetail> MultiColorDetails = new List<MultiColorDetail>();
    public bool ShowInMenu = true;
    /// <summary>
    /// How many of the item the player may own; 0 is no limit.
    /// </summary>
    public int StackLimit;
    [XmlArray("Requirements"), XmlArrayItem("Requirement")]
    public List<Requirement> Requirements = new List<Requirement>();

    private static readonly RequirementController requirementController = new RequirementController();

    public ItemInfo()
    {
    }

    public ItemInfo(int id, string name)
    {
        Id = id;
        Name = name;
    }

    public Currency CalculateSellPrice()
    {
        return new Currency(Price.CurrencyType, (int)(Price.Amount * SellPriceRatio));
    }

    public bool HasStackLimit()
    {
        return StackLimit > 0;
    }

    public int GetStackLimit()
    {
        return StackLimit;
    }

    /// <summary>
    /// The item's colour of that type, or null when the item has no such colour.
    /// </summary>
    public MultiColorDetail GetMultiColorDetail(ColorType colorType)
    {
        return MultiColorDetails.Find(detail => detail.Type == colorType);
    }

    /// <summary>
    /// The requirements the player does not meet yet: the item is locked while there are any.
    /// </summary>
    public List<Requirement> CheckRequirements()
    {
        return requirementController.GetUnmetRequirements(Requirements);
    }

    public bool IsLocked()
    {
        return !requirementController.CheckRequirements(Requirements);
    }

    /// <summary>
    /// The player level the item asks for, 0 if none.
    /// </summary>
    public int GetRequiredLevel()
    {
        Requirement level = Requirements.Find(r => r.Type == RequirementType.Level);
        return level != null ? level.Value : 0;
    }

    public List<Requirement> GetRequiredSkills()
    {
        return Requirements.FindAll(IsSkillRequirement);
    }

    /// <summary>
    /// The level of the given skill the item asks for, 0 if none.
    /// </summary>
    public int GetRequiredSkill(SkillType skillType)
    {
        Requirement skill = Requirements.Find(r => IsSkillRequirement(r) && r.SubType == (int)skillType);
        return skill != null ? skill.Value : 0;
    }

    /// <summary>
    /// True when the item asks for a level of the given skill (a skill requirement names the skill by its id).
    /// </summary>
    public bool HasRequiredSkill(Skill skill)
    {
        return Requirements.Exists(r => IsSkillRequirement(r) && r.SubType == skill.Id);
    }

    private static bool IsSkillRequirement(Requirement requirement)
    {
        return requirement.Type == RequirementType.Skill || requirement.Type == RequirementType.CharacterSkillLevel;
    }
}
