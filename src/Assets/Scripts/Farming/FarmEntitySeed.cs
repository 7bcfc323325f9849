/*
 * Seed farm entity that attaches FarmEntityIngameSeed and defines no default state.
 */
using FluxCore;
using UnityEngine;

public class FarmEntitySeed : FarmEntityProducer
{
    public FarmEntitySeed(FarmEntityData farmEntityData) : base(farmEntityData)
    {
        // Unlike the other entities, only a lower bound: two or more models pass without an error.
        if (ModelInfoStateList.Count < 2)
        {
            LogManager.Instance.logError(FluxUtils.stringArrayToString("FarmEntitySeed's ModelInfoStateList count is less than 2: ", ModelInfoStateList.Count.ToString()));
        }
    }

    public override FarmEntityIngameBase addIngameScript(GameObject go)
    {
        return go.AddComponent<FarmEntityIngameSeed>();
    }
}
