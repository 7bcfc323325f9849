/*
 * Resolves SkillName, a skill id or 'Any', into a display name that is used only in the
 * translation parameters. Counting is left to TaskBase.
 */
using com.calnero.core.objective;

public sealed class TaskUseXSkillItemYTimes : TaskBase {
	private int skillId;
	private string skillName;

	public override string[] GetTranslationParameters() {
		return new string[] { "Target", parameters["Target"], "SkillName", skillName };
	}

	public override void PrepareParameters() {
		base.PrepareParameters();

		// With 'Any', skillId stays 0 and skillName stays null, so the SkillName translation value
		// is null.
		if (parameters["SkillName"] == "Any") {
			return;
		}

		if (!int.TryParse(parameters["SkillName"], out skillId)) {
			UnityEngine.Debug.LogError("TaskUseXSkillItemYTimes --> SkillName is not an integer --> " + parameters["SkillName"]);
			return;
		}

		ActiveSkill skill = ManagerBase<SkillManager>.Instance.GetSkillDetails(skillId);
		if (skill == null) {
			UnityEngine.Debug.LogError("TaskUseXSkillItemYTimes --> SkillId not found in activeskills --> " + skillId);
			return;
		}

		skillName = skill.SkillInfo.Name;
	}
}
