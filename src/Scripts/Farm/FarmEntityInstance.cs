/*
 * Describes one placed farm entity as read from XML: its name, the data entry it uses, a transform
 * for each state and its unlock requirements. The link to its FarmEntityBase exists only at
 * runtime and is left out of both XML and JSON serialization. Helper methods look up a skill
 * requirement value and the transform for a state. An instance counts as unlocked when FarmManager
 * finds a player record for it.
 */
using FluxCore;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using com.calnero.requirements;

public class FarmEntityInstance
{
	public enum StateType
	{
		[XmlEnum("None")]
		None,
		[XmlEnum("Locked")]
		Locked,
		[XmlEnum("Unlocked")]
		Unlocked
	}

	public class StateTransformPair
	{
		[XmlElement("StateType")]
		public StateType stateType;

		[XmlElement("Transform")]
		public TransformXml transform;
	}

	[XmlRoot("FarmEntityInstanceCollection")]
	public class Collection
	{
		[XmlArray("FarmEntityInstances")]
		[XmlArrayItem("FarmEntityInstance")]
		public List<FarmEntityInstance> farmEntityInstanceList = new List<FarmEntityInstance>();
	}

	[XmlElement("Name")]
	public string name;

	[XmlElement("FarmEntityDataName")]
	public string farmEntityDataName;

	[XmlArray("StateTransformPairs")]
	[XmlArrayItem("StateTransformPair")]
	public List<StateTransformPair> stateTransformPairList = new List<StateTransformPair>();

	[XmlArray("Requirements")]
	[XmlArrayItem("Requirement")]
	public List<Requirement> requirementList = new List<Requirement>();

	[JsonIgnore]
	[XmlIgnore]
    private FarmEntityBase farmEntityBase;
    
    [JsonIgnore]
    [XmlIgnore]
    public FarmEntityBase FarmEntityBase
    {
        get
        {
            return farmEntityBase;
        }
        set
        {
            farmEntityBase = value;
        }
    }

    /// <summary>
    /// Returns the Value of the first Skill requirement whose SubType equals the Id of the given
    /// skill's details, or 0 when no requirement matches.
    /// </summary>
    public int GetRequiredSkill(SkillType skillType)
    {
        ActiveSkill targetSkill = ManagerBase<SkillManager>.Instance.GetSkillDetails(skillType);

        int toGet = 0;
        Requirement requirement = requirementList.Find((Requirement r) => r.Type == RequirementType.Skill && r.SubType == targetSkill.Id);

        if(requirement != null)
        {
            toGet = requirement.Value;
        }

        return toGet;
    }

	public TransformXml getTransform(StateType sType)
	{
		// The first pair with a matching state is used; the result is null when the state has no
		// transform.
		StateTransformPair sTPair = stateTransformPairList.Find((StateTransformPair s) => s.stateType == sType);
		return (sTPair == null) ? null : sTPair.transform;
	}

	/// <summary>
	/// Unlocked here means the player holds a record for this instance, not that its requirements
	/// are met.
	/// </summary>
	public bool isUnlocked()
	{
		return (ManagerBase<FarmManager>.Instance.getPlayerFarmEntityInstance(this) != null);
	}
}
