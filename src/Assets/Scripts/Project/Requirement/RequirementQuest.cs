/*
 * Treats a quest requirement as met once the quest whose id is SubType has been accepted, and
 * takes its name and thumbnail from that quest in the quest manager's collection.
 */
using com.calnero.requirements;

public class RequirementQuest : RequirementBase {
	public override bool CheckRequirement (Requirement requirement) {
		com.calnero.quests.Quest quest = FluxCore.SingletonComponent<com.calnero.quests.QuestManager>.Instance.questCollection.FindQuestById (requirement.SubType);
		// A quest that cannot be found counts as unmet.
		return quest != null ? quest.isAccepted : false;
	}
	
	public override string ConvertString (Requirement requirement) {
		return FluxCore.SingletonComponent<com.calnero.quests.QuestManager>.Instance.questCollection.FindQuestById (requirement.SubType).Name;
	}

	public override com.calnero.xml.SpritePath GetThumbnail (Requirement requirement) {
		return FluxCore.SingletonComponent<com.calnero.quests.QuestManager>.Instance.questCollection.FindQuestById (requirement.SubType).Thumbnail;
	}
	
	public override bool SameRequirement (Requirement requirement, Requirement refRequirement) {
		return requirement.SubType == refRequirement.SubType;
	}
}
