/// <summary>
/// The notice that a farm entity (a crop, a tree, an animal) has finished producing: its texts name the entity.
/// </summary>
public class NotificationInformationFarm : NotificationInformation
{
    private readonly FarmEntityBase farmEntity;

    public NotificationInformationFarm(FarmEntityBase farmEntity) : base("Ingame_Farm_Ready")
    {
        this.farmEntity = farmEntity;
    }

    public override string[] GetReplacements()
    {
        return new[] { "FarmEntity", farmEntity.ItemInfo.Name };
    }
}
