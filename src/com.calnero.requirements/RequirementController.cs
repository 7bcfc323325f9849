using System;
using System.Collections.Generic;
using com.calnero.xml;
using com.calnero.requirements;
using FluxCore;

/// <summary>
/// Picks the RequirementBase for a requirement's type and checks, describes and consumes requirements and lists
/// of them. The RequirementBase of a type is the game's class named "Requirement" followed by the type's name
/// (RequirementLevel for RequirementType.Level); the types in sharedChecks are checked as the type they name.
/// </summary>
public class RequirementController
{
    private static readonly Dictionary<RequirementType, RequirementType> sharedChecks = new Dictionary<RequirementType, RequirementType>
    {
        { RequirementType.CharacterSkillLevel, RequirementType.Skill },
        { RequirementType.Mission, RequirementType.Quest },
        { RequirementType.SideQuest, RequirementType.SerialQuest }
    };

    private static readonly Dictionary<RequirementType, RequirementBase> requirementBases = new Dictionary<RequirementType, RequirementBase>();

    public RequirementBase GetRequirementBase(RequirementType type)
    {
        RequirementType checkedType;
        if (sharedChecks.TryGetValue(type, out checkedType))
        {
            type = checkedType;
        }

        RequirementBase requirementBase;
        if (requirementBases.TryGetValue(type, out requirementBase))
        {
            return requirementBase;
        }

        Type baseType = typeof(RequirementBase).Assembly.GetType("Requirement" + type);
        if (baseType != null && typeof(RequirementBase).IsAssignableFrom(baseType) && !baseType.IsAbstract)
        {
            requirementBase = (RequirementBase)Activator.CreateInstance(baseType);
            requirementBases[type] = requirementBase;
        }
        else
        {
            SingletonComponent<LogManager>.Instance.logError("No requirement check for type " + type, LogPriority.HIGH, "RequirementController", "GetRequirementBase");
        }
        return requirementBase;
    }

    /// <summary>
    /// Whether the player meets the requirement; one whose type nothing checks is not met.
    /// </summary>
    public bool CheckRequirement(Requirement requirement)
    {
        RequirementBase requirementBase = GetRequirementBase(requirement.Type);
        return requirementBase != null && requirementBase.CheckRequirement(requirement);
    }

    /// <summary>
    /// Whether the player meets every requirement of the list (an empty or missing list is met).
    /// </summary>
    public bool CheckRequirements(List<Requirement> requirements)
    {
        return GetUnmetRequirements(requirements).Count == 0;
    }

    /// <summary>
    /// The requirements of the list the player does not meet yet.
    /// </summary>
    public List<Requirement> GetUnmetRequirements(List<Requirement> requirements)
    {
        List<Requirement> unmet = new List<Requirement>();
        if (requirements != null)
        {
            foreach (Requirement requirement in requirements)
            {
                if (!CheckRequirement(requirement))
                {
                    unmet.Add(requirement);
                }
            }
        }
        return unmet;
    }

    /// <summary>
    /// Takes from the player what each requirement of the list spends. Nothing is taken unless every requirement
    /// is met; returns whether it was.
    /// </summary>
    public bool ConsumeRequirementList(List<Requirement> requirements)
    {
        if (!CheckRequirements(requirements))
        {
            SingletonComponent<LogManager>.Instance.logWarning("Requirements are not met, nothing is consumed", LogPriority.Normal, "RequirementController", "ConsumeRequirementList");
            return false;
        }

        if (requirements != null)
        {
            foreach (Requirement requirement in requirements)
            {
                GetRequirementBase(requirement.Type).ConsumeRequirement(requirement);
            }
        }
        return true;
    }

    /// <summary>
    /// Whether one of the requirements is the same as refRequirement: what the list locks is unlocked by meeting it.
    /// </summary>
    public bool IsUnlockedWithRequirement(List<Requirement> requirements, Requirement refRequirement)
    {
        if (requirements == null || refRequirement == null)
        {
            return false;
        }

        RequirementBase requirementBase = GetRequirementBase(refRequirement.Type);
        if (requirementBase == null)
        {
            return false;
        }

        RequirementBase refBase = requirementBase;
        return requirements.Exists(r => GetRequirementBase(r.Type) == refBase && refBase.SameRequirement(r, refRequirement));
    }

    public string ConvertString(Requirement requirement)
    {
        RequirementBase requirementBase = GetRequirementBase(requirement.Type);
        return requirementBase != null ? requirementBase.ConvertString(requirement) : string.Empty;
    }

    public SpritePath GetThumbnail(Requirement requirement)
    {
        RequirementBase requirementBase = GetRequirementBase(requirement.Type);
        return requirementBase != null ? requirementBase.GetThumbnail(requirement) : null;
    }
}
