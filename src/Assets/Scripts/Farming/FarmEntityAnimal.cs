/*
 * Animal farm entity built from FarmEntityData; the constructor logs an error, but still
 * completes, when the model list lacks exactly two entries, and addIngameScript attaches
 * FarmEntityIngameAnimal.
 */
using FluxCore;
using UnityEngine;

public sealed class FarmEntityAnimal : FarmEntityProducer, ICanProvideDefaultState
{
	public enum State
	{
		Default,
		Fed,
		ReadyToHarvest,
		Locked
	};

	public const int LOCKED_MODELINFO_INDEX   = 0;
	public const int DEFAULT_MODELINFO_INDEX  = 1;

	/// <summary>
	/// Explicit interface member: gives the enum name "Default".
	/// </summary>
	string ICanProvideDefaultState.DefaultState { get { return State.Default.ToString();  } }

	public FarmEntityAnimal(FarmEntityData farmEntityData) : base(farmEntityData)
	{
		if (ModelInfoStateList.Count != 2) {
			LogManager.Instance.logError(FluxUtils.stringArrayToString("FarmEntityDecoration's ModelInfoStateList count is not 2 but: ", ModelInfoStateList.Count.ToString()));
		}
	}

	public override FarmEntityIngameBase addIngameScript(GameObject go)
	{
		return go.AddComponent<FarmEntityIngameAnimal>();
	}
}
