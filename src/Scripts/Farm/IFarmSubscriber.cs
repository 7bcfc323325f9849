/// <summary>
/// Told by the FarmManager when a farm entity instance is unlocked, or its producer finishes or is collected.
/// </summary>
public interface IFarmSubscriber
{
    /// <summary>
    /// Called with the player's instance that has just been unlocked.
    /// </summary>
    void OnFarmEntityInstanceUnlocked(PlayerFarmEntityInstance pfei);

    void OnFarmProducerCollected(PlayerFarmEntityInstance pfei);

    void OnFarmProducerFinished(PlayerFarmEntityInstance pfei);
}
