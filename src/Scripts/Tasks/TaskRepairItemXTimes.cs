/*
 * Overrides only ShowGuidance, with an empty body; everything else comes from TaskBase.
 */
using com.calnero.core.objective;

public class TaskRepairItemXTimes : TaskBase {

	public override void ShowGuidance() {
	}
}
