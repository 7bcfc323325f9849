/*
 * Counts item uses whose category fits the CategoryName parameter, a '-'-separated list that
 * PrepareParameters caches in CategoryNames. Each callback splits its own CategoryName the same
 * way and adds one to Target when Util.CheckListHasSameElement accepts both lists. No guidance is
 * offered.
 */
using com.calnero.core.objective;

using System.Collections.Generic;

public class TaskUseXCategoryItemYTimes : TaskBase {
	public List<string> CategoryNames;

	public override string[] GetTranslationParameters() {
		string[] parameters = null;

		// Only the first category is translated, so 'Sofa-Lamp' gives decoration.category.sofa.
		if (CategoryNames.Count > 0) {
			parameters = new string[] {
				"CategoryName", "decoration.category." + CategoryNames[0].ToLowerInvariant()
			};
		}

		return parameters;
	}

	public override void PrepareParameters() {
		base.PrepareParameters();
		CategoryNames = new List<string>(GetParameterValueWithKey("CategoryName").Split('-'));
	}

	public override void ShowGuidance() {
		// for now show guidance is not implemented for this
	}

	public override void TaskCallBack(Dictionary<string, string> valueDict) {
		if (valueDict != null && valueDict.ContainsKey("CategoryName")) {
			if (Util.CheckListHasSameElement(CategoryNames, new List<string>(valueDict["CategoryName"].Split('-')))) {
				ActiveTaskInfo.IncreaseTaskCounter("Target", 1);
				RefreshTaskState();
			}
		}
	}
}
