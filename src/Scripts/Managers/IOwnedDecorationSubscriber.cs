/// <summary>
/// Told by the HouseManager when a decoration the player owns is bought, placed or removed.
/// </summary>
public interface IOwnedDecorationSubscriber
{
    void OwnedDecorationRefreshed(int decorationId, int generatedId, bool isBought);
}
