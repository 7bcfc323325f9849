/*
 * XML-mapped definition of a farm entity type, holding its item info, kind, duration, action
 * parameters and model state entries; Collection wraps the whole list under the
 * FarmEntityDataCollection root.
 */
using FluxCore;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

public class FarmEntityData
{
	[XmlRoot("FarmEntityDataCollection")]
	public class Collection
	{
		[XmlArray("FarmEntityDataList")]
		[XmlArrayItem("FarmEntityData")]
		public List<FarmEntityData> farmEntityDataList = new List<FarmEntityData>();
	}

	[XmlElement("ItemInfo")]
	public ItemInfo itemInfo;

	[XmlElement("Type")]
	public FarmEntityType type;

    [XmlElement("Duration")]
    public float duration;

	[XmlArray("ActionParameters")]
	[XmlArrayItem("ActionParameter")]
	public List<ActionParameter> actionList = new List<ActionParameter>();

	[XmlArray("ModelInfoStates")]
	[XmlArrayItem("ModelInfoState")]
	public List<ModelInfoState> modelInfoStateList = new List<ModelInfoState>();
}
