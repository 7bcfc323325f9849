using com.calnero.managers.rewardManager;
using com.calnero.requirements;
using FluxCore;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Mastery describes one level of a skill item, with its energy, the milestone that unlocks it, the
/// uses needed per milestone, and its rewards. SkillItem is a catalogue entry read from XML that
/// lazily resolves its decoration, that decoration's segmented action and its first skill
/// requirement, and picks a mastery by level, by milestone reached, or by the highest level.
/// </summary>
public class Mastery
{
	[XmlArray("ActionRewards")]
	[XmlArrayItem("Reward")]
	public List<RewardData> ActionRewards = new List<RewardData>();
	public int Energy;
	public int Level;
	public int Milestone;
	public int MilestoneColldown;
	public int MilestonePerUse;
	[XmlArray("MilestoneRewards")]
	[XmlArrayItem("Reward")]
	public List<RewardData> MilestoneRewards = new List<RewardData>();
}

public class SkillItem
{
	public int DecorationId;
	public int Id;
	public SkillType SkillType;
	private Decoration decorationInfo;
	private Requirement _requirement;
	private SegmentedAction segmentedAction;
	[XmlArray("Masteries")]
	[XmlArrayItem("Mastery")]
	public List<Mastery> Masteries = new List<Mastery>();

	[XmlIgnore]
	public Decoration DecorationInfo
	{
		get
		{
			if (decorationInfo == null)
			{
				decorationInfo = StorageManager.Instance.decorItemCollection.GetDecorationDetailsById(DecorationId);
			}
			return decorationInfo;
		}
	}

	[XmlIgnore]
	public SegmentedAction SegmentedAction
	{
		get
		{
			if (segmentedAction == null)
			{
				segmentedAction = DecorationInfo.GetActionParameter().SegmentedAction;
			}
			return segmentedAction;
		}
	}

	[XmlIgnore]
	public Requirement Requirement
	{
		get
		{
			if (_requirement == null)
			{
				List<Requirement> reqSkills = DecorationInfo.ItemInfo.GetRequiredSkills();
				// With no requirement, a critical error is logged and null is returned without
				// caching, so each later access logs again.
				if (reqSkills.Count == 0)
				{
					LogManager.Instance.logError("Skill item does not have skill requirement item id : " + DecorationInfo.ItemInfo.Id, LogPriority.Critical, "SkillItem", "Requirement._get", null);
					return null;
				}
				// Only the first requirement is used.
				_requirement = reqSkills[0];
			}
			return _requirement;
		}
	}

	public Mastery GetMasteryByLevel(int masteryLevel)
	{
		// Returns null when no entry has that level.
		return Masteries.Find(m => m.Level == masteryLevel);
	}

	public Mastery GetMasteryByMilestone(int milestoneReached)
	{
		// Scans from the end down to index 1 and returns the first entry whose Milestone is at
		// most the value reached. With milestones 0, 3 and 6, a value of 4 returns the entry for
		// 3. Index 0 is the unchecked fallback, and an empty list throws.
		for (int i = Masteries.Count - 1; i > 0; i--)
		{
			if (Masteries[i].Milestone <= milestoneReached)
			{
				return Masteries[i];
			}
		}

		return Masteries[0];
	}

	public Mastery GetMaximumMastery()
	{
		// Picks the highest Level whatever the list order, keeps the first entry on ties, and
		// throws when the list is empty.
		Mastery result = Masteries[0];
		for (int i = 1; i < Masteries.Count; i++)
		{
			if (result.Level < Masteries[i].Level)
			{
				result = Masteries[i];
			}
		}
		return result;
	}
}
