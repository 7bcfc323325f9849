/*
 * Decoration farm entity: like the animal entity it expects exactly two models, logging an error
 * otherwise without stopping construction, and adds FarmEntityIngameDecoration to a GameObject. It
 * offers no default state.
 */
using FluxCore;
using UnityEngine;

public class FarmEntityDecoration : FarmEntityProducer
{
	public enum State
	{
		Waiting,
		ReadyForHarvest,
		Locked
	}

	public const int LOCKED_MODELINFO_INDEX   = 0;
	public const int DEFAULT_MODELINFO_INDEX  = 1;

	public FarmEntityDecoration(FarmEntityData farmEntityData) : base(farmEntityData)
	{
		if(ModelInfoStateList.Count != 2) {
			LogManager.Instance.logError(FluxUtils.stringArrayToString("FarmEntityDecoration's ModelInfoStateList count is not 2 but: ", ModelInfoStateList.Count.ToString()));
		}
	}

    public override FarmEntityIngameBase addIngameScript(GameObject go)
    {
        return go.AddComponent<FarmEntityIngameDecoration>();
    }
}
