/*
 * Completes when a chosen skill reaches level TargetQuantity, or when any active skill does if
 * SkillName is 'Any'. PrepareParameters parses SkillName into skillId and caches the skill's name
 * for translation. RefreshTaskState reads levels live from SkillManager on each call. ShowGuidance
 * opens the skills pop-up, focused on the skill's type when the skill is found.
 */
using FluxCore;


using com.calnero.core.objective;

public sealed class TaskIncreaseXSkillToYLevel: TaskBase {
	private int skillId;
	private string skillName;

	public override string[] GetTranslationParameters() {
		return new string[] { "Target", parameters["Target"], "SkillName", skillName };
	}

	public override void PrepareParameters() {
		base.PrepareParameters();

		// 'Any' skips parsing, leaving skillId at 0 and skillName null.
		if (parameters["SkillName"] == "Any") {
			return;
		}

		if (!int.TryParse(parameters["SkillName"], out skillId)) {
			SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new string[] { "SkillName is not an integer :", parameters["SkillName"] }), LogPriority.Important, "TaskIncreaseXSkillToYLevel", "PrepareParameters");
			return;
		}

		ActiveSkill skill = ManagerBase<SkillManager>.Instance.GetSkillDetails(skillId);
		if (skill == null) {
			SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new string[] { "SkillId not found in activeskills :", skillId.ToString() }), LogPriority.Important, "TaskIncreaseXSkillToYLevel", "PrepareParameters");
			return;
		}

		skillName = skill.SkillInfo.Name;
	}

	public override void RefreshTaskState() {
		// This branch only sets COMPLETED and leaves the Target counter unchanged.
		if (parameters["SkillName"] == "Any") {
			if (ManagerBase<SkillManager>.Instance.GetActiveSkillContainer().ActiveSkillList.Find(a => a.CurrentLevel >= TargetQuantity) != null) {
				ActiveTaskInfo.State = TaskState.COMPLETED;
			}
		}
		else {
			ActiveSkill activeSkill = ManagerBase<SkillManager>.Instance.GetSkillDetails(skillId);
			if (activeSkill == null) {
				return;
			}

			if (activeSkill.CurrentLevel >= TargetQuantity) {
				ActiveTaskInfo.State = TaskState.COMPLETED;
			}

			// Set after the check, so with TargetQuantity 5 and level 6 the task completes and the
			// counter shows 6.
			ActiveTaskInfo.SetTaskCounter("Target", activeSkill.CurrentLevel);
		}
	}

	public override void ShowGuidance() {
		ManagerBase<PopUpManager>.Instance.CloseAllPopUps();

		// A null skill still opens SkillsPopUp, just with empty focus data.
		ActiveSkill skill = ManagerBase<SkillManager>.Instance.GetSkillDetails(skillId);
		ManagerBase<PopUpManager>.Instance.CreatePopUp("SkillsPopUp", new PopUpMeta {
			AutoHideUi = false,
			Data = skill == null ? new PopUpDataBase() : new PopUpDataBase {
				ToFocusComponentType = typeof(SkillsPopUpFocusControl),
				ToFocusObject = skill.SkillInfo.Type
			}
		});
	}

}
