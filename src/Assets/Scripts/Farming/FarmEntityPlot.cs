/*
 * Plot farm entity: two models expected (locked, unlocked), FarmEntityIngamePlot as its in-game
 * component, and a default state of NONE_SEED_ID.
 */
using FluxCore;
using UnityEngine;

public sealed class FarmEntityPlot : FarmEntityProducer, ICanProvideDefaultState
{

	/// <summary>
	/// Seed id meaning no seed is planted; the interface member below reports it as the plot's
	/// default state.
	/// </summary>
	public const string NONE_SEED_ID = "-1";
	public const int LOCKED_MODELINFO_INDEX = 0;
	public const int UNLOCKED_MODELINFO_INDEX = 1;

    string ICanProvideDefaultState.DefaultState { get { return NONE_SEED_ID; }}

	public FarmEntityPlot(FarmEntityData farmEntityData) : base(farmEntityData)
	{
		if (ModelInfoStateList.Count != 2) {
			LogManager.Instance.logError(FluxUtils.stringArrayToString("FarmEntityPlot's ModelInfoStateList count is not 2 but: ", ModelInfoStateList.Count.ToString()));
		}
	}

	public override FarmEntityIngameBase addIngameScript(GameObject go)
	{
		return go.AddComponent<FarmEntityIngamePlot>();
	}
}
