/// <summary>
/// The player data document "PlayerStorageCapacities": the level of each storage the player has upgraded.
/// </summary>
public class FluxPlayerStorageCapacitiesData
{
    public int DecorationStoreCapacity;
}
