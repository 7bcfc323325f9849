/*
 * XML root holding the list of storage capacity definitions; it adds no lookup or check of its
 * own.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("StorageCapacityCollection")]
public class StorageCapacityCollection
{
	#region Fields

	[XmlArray("StorageCapacities"), XmlArrayItem("StorageCapacity")]
	public List<StorageCapacity> StorageCapacityList = new List<StorageCapacity>();

	#endregion


	#region Constructors

	public StorageCapacityCollection()
	{
	}

	#endregion
}
