/*
 * Treats a serial quest requirement as met once the serial quest whose id is SubType has been
 * accepted, shows that serial quest's name as its text, and matches requirements by SubType alone.
 */
using com.calnero.requirements;

public class RequirementSerialQuest : RequirementBase {
	public override bool CheckRequirement (Requirement requirement) {
		com.calnero.quests.SerialQuest serialQuest = FluxCore.SingletonComponent<com.calnero.quests.QuestManager>.Instance.serialQuestCollection.FindSerialQuestById (requirement.SubType);
		return serialQuest != null ? serialQuest.isAccepted : false;
	}
	
	public override string ConvertString (Requirement requirement) {
		return FluxCore.SingletonComponent<com.calnero.quests.QuestManager>.Instance.serialQuestCollection.FindSerialQuestById (requirement.SubType).Name;
	}
	
	public override bool SameRequirement (Requirement requirement, Requirement refRequirement) {
		return requirement.SubType == refRequirement.SubType;
	}
}
