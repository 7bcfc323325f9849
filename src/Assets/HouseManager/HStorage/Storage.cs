/*
 * Holds the stored elements for JSON; CheckXml fails on a null list or on any element failing its
 * own check.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class Storage
{
	#region Fields

	[JsonProperty("se")]
	public List<StorageElement> StorageElements = new List<StorageElement>();

	#endregion


	#region Constructors

	public Storage()
	{
	}

	#endregion


	#region Public Methods

	public bool CheckXml()
	{
		return (StorageElements != null && StorageElements.TrueForAll(s => s.CheckXML()));
	}

	#endregion
}
