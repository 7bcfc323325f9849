/*
 * A tiled item definition with its tiled type; TilingScale is excluded from XML and JSON.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using Newtonsoft.Json;

public class TiledItem : ItemBase
{
	#region Fields
	
	[XmlElement("Type")]
	public TiledItemType Type;

	[XmlIgnore, JsonIgnore]
	public Vector2 TilingScale = Vector2.zero;

	#endregion
}
