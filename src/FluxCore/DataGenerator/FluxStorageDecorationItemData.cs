/// <summary>
/// A decoration item in storage.
/// </summary>
public class FluxStorageDecorationItemData
{
    public string GeneratedId;
    public string Name;
    public int Count;
    public int Durability;
    public int IsDIYComplete;

    /// <summary>
    /// The empty constructor lets the JSON reader create the item before it fills the fields. The
    /// other constructor sets every field, so keep the two in step when a field is added.
    /// </summary>
    public FluxStorageDecorationItemData()
    {
    }

    public FluxStorageDecorationItemData(string generatedId, string name, int count, int durability, int isDIYComplete)
    {
        GeneratedId = generatedId;
        Name = name;
        Count = count;
        Durability = durability;
        IsDIYComplete = isDIYComplete;
    }
}
