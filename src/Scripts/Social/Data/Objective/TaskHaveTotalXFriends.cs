/*
 * Counts loaded friends, leaving out those CustomEvlevoManager flags by id, and adds that count to
 * Target once in PreProcess before re-checking state. ShowGuidance is empty.
 */
using FluxCore;
using FluxCore.Social;


using com.calnero.core.objective;

public class TaskHaveTotalXFriends: TaskBase {

	public override void PreProcess() {
		int friendCount = SingletonComponent<FriendManager>.Instance.LoadAllFriends().FindAll(f => {
			return !ManagerBase<CustomEvlevoManager>.Instance.IsCustomEvlevo(f.Id);
		}).Count;

		ActiveTaskInfo.AddTaskCounter("Target", friendCount);
		RefreshTaskState();
	}

	public override void ShowGuidance() {
	}
}
