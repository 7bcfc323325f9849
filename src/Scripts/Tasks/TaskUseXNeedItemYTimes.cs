/*
 * Counts item uses for the need in NeedName, which PrepareParameters caches. A callback adds one
 * to Target when its NeedName contains that name, or on any callback if the name is 'Any'.
 */
using com.calnero.core.objective;

using System.Collections.Generic;

public sealed class TaskUseXNeedItemYTimes : TaskBase {
	private string needName;

	public override string[] GetTranslationParameters() {
		return new string[] { "NeedName", "need." + needName.ToLowerInvariant()};
	}
	public override void PrepareParameters() {
		base.PrepareParameters();
		needName = GetParameterValueWithKey("NeedName");
	}

	public override void ShowGuidance() {
	}

	public override void TaskCallBack(Dictionary<string, string> valueDict) {
		if (valueDict != null && valueDict.ContainsKey("NeedName")) {
			// This is a substring test, so 'Fun' also matches 'Fun-Social'.
			if (valueDict["NeedName"].Contains(needName) || needName == "Any") {
				ActiveTaskInfo.IncreaseTaskCounter("Target", 1);
				RefreshTaskState();
			}
		}
	}
}
