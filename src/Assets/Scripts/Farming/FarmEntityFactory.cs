/*
 * Maps a FarmEntityData's type to the matching entity class; null data, type None and any
 * unhandled type each log an error and return null, so callers must check the result.
 */
using FluxCore;
using UnityEngine;

public static class FarmEntityFactory
{

	/// <summary>
	/// Creates and returns specific farm entities according to the given input
	/// </summary>
	/// <returns>The farm entity.</returns>
	/// <param name="farmEntityData">Farm entity data.</param>
	public static FarmEntityBase createFarmEntity(FarmEntityData farmEntityData)
	{
		if (farmEntityData == null) {
			LogManager.Instance.logError("Given FarmEntityData is null");
			return null;
		}
		if (farmEntityData.type == FarmEntityType.None) {
			LogManager.Instance.logError("Given FarmEntityData's type is None");
			return null;
		}
		// Every class built below derives from FarmEntityProducer, which reads actionList[0], so
		// data with an empty action list throws instead of returning null.
		if (farmEntityData.type == FarmEntityType.Plot) {
			return new FarmEntityPlot(farmEntityData);
		}
		if (farmEntityData.type == FarmEntityType.Tree) {
			return new FarmEntityTree(farmEntityData);
		}
		if (farmEntityData.type == FarmEntityType.Seed) {
			return new FarmEntitySeed(farmEntityData);
		}
		if (farmEntityData.type == FarmEntityType.Decoration) {
			return new FarmEntityDecoration(farmEntityData);
		}
		if (farmEntityData.type == FarmEntityType.Animal) {
			return new FarmEntityAnimal(farmEntityData);
		}
		LogManager.Instance.logError(FluxUtils.stringArrayToString("Unsupported Type given as input: ", farmEntityData.type.ToString()));
		return null;
	}
}
