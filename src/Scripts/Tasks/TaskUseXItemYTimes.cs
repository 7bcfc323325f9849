using com.calnero.core.objective;

/// <summary>
/// Only ShowGuidance is overridden; every other behaviour is inherited from TaskBase.
/// </summary>
public class TaskUseXItemYTimes : TaskBase {

	public override void ShowGuidance() {
		// for now show guidance is not implemented for this
	}
}
