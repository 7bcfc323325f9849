/*
 * Adds one to Target for each invite callback whose FriendName equals the FriendName parameter. A
 * parameter of 'All' accepts any name, but the key must still be present.
 */
using System.Collections.Generic;

using com.calnero.core.objective;

public class TaskInviteXFriendYTimes : TaskBase {

	public override void ShowGuidance() {
		// for now show guidance is not implemented for this
	}

	public override void TaskCallBack(Dictionary<string, string> valueDict) {
		string friendName = parameters["FriendName"];

		if (valueDict != null && valueDict.ContainsKey("FriendName")) {
			if (valueDict["FriendName"] == friendName || friendName == "All") {
				ActiveTaskInfo.IncreaseTaskCounter("Target", 1);
				RefreshTaskState();
			}
		}
	}
}
