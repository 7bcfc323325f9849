/*
 * Pairs a storage capacity id with the player's level for it, kept in JSON under short keys.
 */
using System.Xml.Serialization;
using Newtonsoft.Json;

public class PlayerStorageCapacity
{
	#region Fields

	[JsonProperty("l")]
	public int Level;
	[JsonProperty("sci")]
	public int StorageCapacityId;

	#endregion


	#region Constructors

	public PlayerStorageCapacity()
	{
	}

	public PlayerStorageCapacity(int storageCapacityId, int level)
	{
		StorageCapacityId = storageCapacityId;
		Level = level;
	}

	#endregion


	#region Public Methods

	/// <summary>
	/// Valid only with an id of 0 or more and a level of at least 1.
	/// </summary>
	public bool CheckXml()
	{
		return (StorageCapacityId >= 0 && Level > 0);
	}

	#endregion
}
