/*
 * Tracks how many friends reach at least a configured relation level. PrepareParameters resolves
 * the RelationLevel id once into minRelationLevel. PreProcess and every TaskCallBack then recount
 * friends into the Target counter and re-run RefreshTaskState, ignoring the callback's values.
 */
using UnityEngine;

using System.Collections.Generic;

using com.calnero.core.objective;

public class TaskHaveMinimumOfXLevelYFriends : TaskBase {
	RelationLevel minRelationLevel;

	public override string[] GetTranslationParameters() {
		// An unresolved level yields an empty title rather than a null.
		return new string[] { "Target", parameters["Target"], "RelationLevel", minRelationLevel == null ? string.Empty : minRelationLevel.Title };
	}

	public override void PrepareParameters() {
		base.PrepareParameters();

		int relationLevelId;
		if (int.TryParse(parameters["RelationLevel"], out relationLevelId)) {
			minRelationLevel = ManagerBase<VisitManager>.Instance.GetRelationLevelById(relationLevelId);
			if (minRelationLevel == null) {
				Debug.LogError("TaskHaveMinimumOfXLevelYFriends --> cannot find relation level for id " + relationLevelId);
			}
		}
		else {
			Debug.LogError("TaskHaveMinimumOfXLevelYFriends --> RelationLevel is not an integer --> " + parameters["RelationLevel"]);
		}
	}

	public override void PreProcess() {
		// Created at 0 so the counter exists even when UpdateTarget returns early.
		ActiveTaskInfo.AddTaskCounter("Target", 0);
		UpdateTarget();
		RefreshTaskState();
	}

	public override void TaskCallBack(Dictionary<string, string> valueDict) {
		UpdateTarget();
		RefreshTaskState();
	}

	private void UpdateTarget() {
		// Without a resolved level the counter is left as is, so it stays 0 after PreProcess.
		if (minRelationLevel == null) {
			return;
		}

		int friendCount = ManagerBase<VisitManager>.Instance.GetFriendCountByMinimumRelationLevel(minRelationLevel);
		// Overwrites with the fresh count instead of adding, so repeated callbacks do not stack.
		ActiveTaskInfo.SetTaskCounter("Target", friendCount);
	}

}
