/*
 * XML-loaded catalogue of body part definitions plus default body part configs; each lookup
 * returns the first item whose id or name matches, or null when none does.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("BodyPartCollection")]
public class BodyPartCollection : IXMLCollection
{
	[XmlArray("BodyParts")]
	[XmlArrayItem("BodyPart")]
	public List<BodyPart> BodyPartList = new List<BodyPart>();

	[XmlArray("DefaultBodyParts")]
	[XmlArrayItem("CustomizableItemConfig")]
	public List<CustomizableItemConfig> DefaultBodyParts = new List<CustomizableItemConfig>();

	public BodyPart GetBodyPart(int id)
	{
		return BodyPartList.Find((BodyPart x) => x.ItemInfo.Id == id);
	}

	public BodyPart GetBodyPart(string name)
	{
		return BodyPartList.Find((BodyPart x) => x.ItemInfo.Name == name);
	}

	public void PostRead()
	{
	}
}
