/*
 * Counts visits to a friend or NPC chosen by FriendName. PrepareParameters turns that parameter
 * into npcId and two wildcard flags, then overwrites the parameter with the NPC's name.
 * TaskCallBack looks the visited player id up among the NPCs. It adds one to Target when the visit
 * fits the flags or is the chosen NPC.
 */
using FluxCore;

using System.Collections.Generic;

using com.calnero.core.objective;

public class TaskVisitXFriendYTimes : TaskBase {
	private bool acceptAnyFriend;
	private bool acceptAnyNpc;
	private int npcId;

	public override void PrepareParameters() {
		base.PrepareParameters();

		// 'Any' sets both flags and leaves npcId at 0.
		if (parameters["FriendName"] == "Any") {
			acceptAnyFriend = true;
			acceptAnyNpc = true;
			return;
		}

		if (!int.TryParse(parameters["FriendName"], out npcId)) {
			SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new string[] { "FriendName is not an integer :", parameters["FriendName"] }), LogPriority.Important, "TaskVisitXFriendYTimes", "PrepareParameters");
			return;
		}

		Npc npc = ManagerBase<CustomEvlevoManager>.Instance.npcCollection.FindNpc(npcId);
		if (npc == null) {
			SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new object[] { "NPC not found with id :", npcId }), LogPriority.Important, "TaskVisitXFriendYTimes", "PrepareParameters");
			return;
		}

		// A Dummy NPC whose PlayerId is AnyFriend or AnyNpc widens the match to every non-NPC
		// player or to every NPC.
		if (npc.Type == NpcType.Dummy) {
			if (npc.PlayerId == "AnyFriend") {
				acceptAnyFriend = true;
			}
			else if (npc.PlayerId == "AnyNpc") {
				acceptAnyNpc = true;
			}
		}

		// Later readers of FriendName in the shared parameters, such as translation, see the name
		// instead of the id.
		parameters["FriendName"] = npc.Name;
	}

	public override void ShowGuidance() {
		ManagerBase<PopUpManager>.Instance.CloseAllPopUps();

		ManagerBase<PopUpManager>.Instance.CreatePopUp("FriendPopUp", new PopUpMeta {
			Data = new PopUpDataBase {
				ToFocusComponentType = typeof(FriendPopUpVisitFocusControl)
			}
		});
	}

	public override void TaskCallBack(Dictionary<string, string> valueDict) {
		if (valueDict != null && valueDict.ContainsKey("FriendName")) {
			string friendPlayerId = valueDict["FriendName"];
			Npc potentialNpc = ManagerBase<CustomEvlevoManager>.Instance.npcCollection.NpcList.Find(npc => npc.PlayerId == friendPlayerId);
			// With only acceptAnyFriend set, a player id that no NPC has counts, while an NPC
			// counts only if its Id equals npcId.
			if ((acceptAnyFriend && acceptAnyNpc) || 
				(acceptAnyNpc && potentialNpc != null) || 
				(acceptAnyFriend && potentialNpc == null) || 
				(potentialNpc != null && potentialNpc.Id == npcId)) 
			{
				
				ActiveTaskInfo.IncreaseTaskCounter("Target", 1);
				RefreshTaskState();
			}
		}
	}
}
