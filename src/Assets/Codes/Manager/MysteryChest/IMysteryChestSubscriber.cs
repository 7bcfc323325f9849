/// <summary>
/// A screen that follows the mystery chest: told when a chest event starts, when it ends and when the player's chest
/// changes (chests added or opened, a reward or the free chest claimed).
/// </summary>
public interface IMysteryChestSubscriber : ISubscriber
{
    void OnMysteryChestActivated(ActiveMysteryChestInfo mysteryChestInfo);

    void OnMysteryChestExpired(ActiveMysteryChestInfo mysteryChestInfo);

    void OnMysteryChestChanged(ActiveMysteryChestInfo mysteryChestInfo);
}
