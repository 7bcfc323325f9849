/*
 * Counts item uses in the department named by DepartmentName, which PrepareParameters caches. A
 * callback counts when its '-'-separated DepartmentName list contains that name exactly. Guidance
 * focuses the decoration panel on that department.
 */
using com.calnero.core.objective;

using System.Collections.Generic;

public sealed class TaskUseXDepartmentItemYTimes : TaskBase {
	public string departmentName;

	public override string[] GetTranslationParameters() {
		// Lowercased with spaces removed, so 'Living Room' becomes the key ending
		// roomlist.livingroom.
		return new string[] { "DepartmentName", "ui.menu.decorationpanel.decortab.roomlist." + departmentName.ToLowerInvariant().Replace(" ", string.Empty) };
	}

	public override void PrepareParameters() {
		base.PrepareParameters();
		departmentName = GetParameterValueWithKey("DepartmentName");
	}
	public override void ShowGuidance() {
		// show guidance for proper room
		DecorationPanelFocusControl.ShowFocusOnRoomGuide(departmentName);
	}

	public override void TaskCallBack(Dictionary<string, string> valueDict) {
		if (valueDict != null && valueDict.ContainsKey("DepartmentName")) {
			if (new List<string>(valueDict["DepartmentName"].Split('-')).Contains(departmentName)) {
				ActiveTaskInfo.IncreaseTaskCounter("Target", 1);
				RefreshTaskState();
			}
		}
	}
}
