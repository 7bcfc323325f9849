using com.calnero.core.objective;

public sealed class TaskReachXTotalYPoints : TaskBase {

	/// <summary>
	/// Marks a reach task; PreProcess seeds the counter with the player's current total instead of
	/// zero.
	/// </summary>
	protected override bool IsReachTask {
		get {
			return true;
		}
	}

	public override string[] GetTranslationParameters() {
		return new string[] { 
			"InGameMetric", "ingamemetric." + parameters["InGameMetric"].ToLowerInvariant(),
			"Target", TargetQuantity.ToString()
		};
	}

	public override void PreProcess() {
		if (parameters["InGameMetric"] == "HomeValue") {
			// note : As HomeValue is considered as total value, add this value to reach target quantity 
			ActiveTaskInfo.AddTaskCounter("Target", ManagerBase<ScoreManager>.Instance.GetHomeValue());
		}
		else {
			// Any metric other than "HomeValue" must parse as a ScoreType.
			ScoreType ruleType = Util.ParseEnum<ScoreType>(parameters["InGameMetric"]);
			ScoreBase score = ManagerBase<ScoreManager>.Instance.GetScoreDetails(ruleType);

			// note : As score value is considered unique among all games, add this value to reach target quantity 
			ActiveTaskInfo.AddTaskCounter("Target", score.CurrentValue);
		}
		RefreshTaskState();
	}

	public override void ShowGuidance() {
	}
}
