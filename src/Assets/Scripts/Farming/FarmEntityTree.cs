/*
 * Tree farm entity with four model states (locked, default, watered, ready to harvest); it logs an
 * error unless exactly four models are given and attaches FarmEntityIngameTree.
 */
using FluxCore;
using UnityEngine;

public sealed class FarmEntityTree : FarmEntityProducer, ICanProvideDefaultState
{
	/// <summary>
	/// Values are set explicitly so each equals its *_MODELINFO_INDEX constant, e.g. Watered = 2 =
	/// WATERED_MODELINFO_INDEX.
	/// </summary>
	public enum State
	{
		Locked = 0,
		Default = 1,
		Watered = 2,
		ReadyToHarvest = 3
	};

	public const int LOCKED_MODELINFO_INDEX = 0;
	public const int DEFAULT_MODELINFO_INDEX = 1;
	public const int WATERED_MODELINFO_INDEX = 2;
	public const int READY_TO_HARVEST_MODELINFO_INDEX = 3;

	public FarmEntityTree(FarmEntityData farmEntityData) : base(farmEntityData)
	{
		if (ModelInfoStateList.Count != 4) {
			LogManager.Instance.logError(FluxUtils.stringArrayToString("FarmEntityTree's ModelInfoStateList count is not 4 but: ", ModelInfoStateList.Count.ToString()));
		}
	}

	string ICanProvideDefaultState.DefaultState { get { return State.Default.ToString();  } }
    
	public override FarmEntityIngameBase addIngameScript(GameObject go)
	{
		return go.AddComponent<FarmEntityIngameTree>();
	}
}
