using System.Collections.Generic;
using com.calnero.requirements;

/// <summary>
/// The lists of requirements that rooms, items, interactions and storage levels hold, checked and consumed through
/// the RequirementController.
/// </summary>
public static class RequirementListExtensions
{
    private static readonly RequirementController controller = new RequirementController();

    public static bool CheckRequirements(this List<Requirement> requirements)
    {
        return controller.CheckRequirements(requirements);
    }

    /// <summary>
    /// The requirements of the list the player does not meet yet: an empty list when all are met.
    /// </summary>
    public static List<Requirement> CheckRequirementList(this List<Requirement> requirements)
    {
        return controller.GetUnmetRequirements(requirements);
    }

    public static bool ConsumeRequirementList(this List<Requirement> requirements)
    {
        return controller.ConsumeRequirementList(requirements);
    }

    /// <summary>
    /// The first requirement of the given type, or null.
    /// </summary>
    public static Requirement GetRequirement(this List<Requirement> requirements, RequirementType type)
    {
        return requirements == null ? null : requirements.Find(r => r.Type == type);
    }
}
