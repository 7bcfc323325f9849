/// <summary>
/// Plain record of a general item type, sub-type and item id; the empty constructor lets
/// XmlSerializer create it.
/// </summary>
public class CustomizableItemConfig
{
	public GeneralItemType Type;

	public int ItemId;

	public int SubType;

	public CustomizableItemConfig()
	{
	}

	public CustomizableItemConfig(GeneralItemType type, int subType, int itemId)
	{
		Type = type;
		SubType = subType;
		ItemId = itemId;
	}
}
