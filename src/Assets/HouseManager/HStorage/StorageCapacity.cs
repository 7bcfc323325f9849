/*
 * Describes one storage capacity type loaded from XML, with a capacity for each level.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

public class StorageCapacity
{
	#region Fields

	public int Id;
	public int SubType;
	[XmlElement("Type")]
	public StorageType Type;
	[XmlArray("StorageLevels"), XmlArrayItem("StorageLevel")]
	public List<StorageLevel> StorageLevelList = new List<StorageLevel>();

	#endregion


	#region Constructors

	public StorageCapacity()
	{
	}

	#endregion


	#region Public Methods

	/// <summary>
	/// Returns the capacity of the first level entry equal to sLevel, or 0 when no entry has that
	/// level.
	/// </summary>
	public int GetStorageCapacity(int sLevel)
	{
		int returnVal = 0;

		StorageLevel storageLevel = StorageLevelList.Find (s => s.Level == sLevel);
		if(storageLevel != null)
		{
			returnVal = storageLevel.Capacity;
		}
		return returnVal;
	}

	#endregion
}
