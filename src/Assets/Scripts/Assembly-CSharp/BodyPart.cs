/// <summary>
/// Describes a body-part item with its BodyPartType and its list of skin colour details; the
/// constructor sets ItemType so that IsTypeOf and GetTypeKey treat it as a body part.
/// </summary>
public class BodyPart : CustomizableItem
{
	[global::System.Xml.Serialization.XmlElement("Type")]
	public BodyPartType Type;

	[global::System.Xml.Serialization.XmlArray("ChangeWithSkinColorDetails")]
	[global::System.Xml.Serialization.XmlArrayItem("ChangeWithSkinColorDetail")]
	public global::System.Collections.Generic.List<ChangeWithSkinColorDetail> ChangeWithSkinColorDetails = new global::System.Collections.Generic.List<ChangeWithSkinColorDetail>();

	public BodyPart()
	{
		ItemType = CustomizableItemType.BodyPart;
	}

	/// <summary>
	/// A null list and an empty list both give false, so one listed detail is enough to count.
	/// </summary>
	public bool IsColorChangeWithSkin()
	{
		return ChangeWithSkinColorDetails != null && ChangeWithSkinColorDetails.Count >= 1;
	}
}
