/// <summary>
/// Data record for one item category and its shop, visibility and use flags.
/// </summary>
public class CollectibleItemType
{
    public bool Buyable;
    public int Id;
    public string Name;
    public bool Sellable;
    public bool ShowOnlyIfPlayerHave;
    public com.calnero.xml.SpritePath Thumbnail;
    public bool Useable;
}
