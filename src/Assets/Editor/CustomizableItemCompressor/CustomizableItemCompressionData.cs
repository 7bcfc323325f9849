/*
 * Holds XML-serialised pairs of a customizable item name and a vertex amount, grouped in a nested
 * Collection that loads and saves through XmlEditorSupport under a default name. Lookups return
 * the first entry in list order, by exact name or by substring, and the vertex getters fall back
 * to 1 when nothing matches.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class CustomizableItemCompressionData
{
	[XmlElement("CustomizableItemName")]
	public string customizableItemName;

	[XmlElement("VertexAmount")]
	public float vertexAmount;

	public class Collection
	{
		public const string XMLName = "CustomizableItemCompressionDataCollection";

		[XmlElement("CompressionData")]
		public List<CustomizableItemCompressionData> customizableItemCompressionDataList = new List<CustomizableItemCompressionData>();

		public static Collection Load(string path = XMLName)
		{
			return XmlEditorSupport.LoadFromExternalUtil<Collection>(path);
		}

		public CustomizableItemCompressionData GetExactMatch(string customizableItemName)
		{
			return this.customizableItemCompressionDataList.Find(nextCicd => nextCicd.customizableItemName.Equals(customizableItemName));
		}

		public CustomizableItemCompressionData GetNameContainsMatch(string customizableItemName)
		{
			// Matches when the stored name contains the query, so "Hat" finds "RedHat_01"; the
			// earliest such entry in the list wins.
			return this.customizableItemCompressionDataList.Find(nextCicd => nextCicd.customizableItemName.Contains(customizableItemName));
		}

		public float GetVertexCount(string customizableItemName)
		{
			var dataQueried = this.GetExactMatch(customizableItemName);
			// An unknown name yields 1f rather than 0.
			return dataQueried == null ? 1f : dataQueried.vertexAmount;
		}

		public float GetVertexCountOfContainsMatch(string customizableItemName)
		{
			var dataQueried = this.GetNameContainsMatch(customizableItemName);
			return dataQueried == null ? 1f : dataQueried.vertexAmount;
		}

		public Collection Save(string path = XMLName, string forcePlatform = null, string quality = null)
		{
			XmlEditorSupport.SaveToExternalUtil(path, this, forcePlatform, quality);
			return this;
		}
	}
}
