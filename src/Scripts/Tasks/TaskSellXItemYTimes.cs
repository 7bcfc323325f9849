/*
 * Overrides only ShowGuidance, with an empty body; everything else comes from TaskBase.
 */
using com.calnero.core.objective;

public class TaskSellXItemYTimes : TaskBase {
	public override void ShowGuidance() {
	}
}
