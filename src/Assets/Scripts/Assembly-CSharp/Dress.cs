/*
 * Dress item tagged with a DressType; the constructor marks it as a dress.
 */
using System.Xml.Serialization;

public class Dress : CustomizableItem
{
	[XmlElement("Type")]
	public DressType Type;

	public Dress()
	{
		ItemType = CustomizableItemType.Dress;
	}
}
