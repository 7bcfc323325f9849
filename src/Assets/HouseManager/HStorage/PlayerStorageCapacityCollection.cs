/*
 * Keeps the player's storage capacity entries and finds them by id with linear Find scans that
 * return the first match. Reads give level 0 or false for a missing id. The two level setters do
 * nothing for a missing id, so entries are never created here.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("PlayerStorageCapacityCollection")]
public class PlayerStorageCapacityCollection
{
	#region Fields

	[XmlArray("PlayerStorageCapacities"), XmlArrayItem("PlayerStorageCapacity")]
	public List<PlayerStorageCapacity> PlayerStorageCapacityList = new List<PlayerStorageCapacity>();

	#endregion


	#region Public Methods

	public bool CheckXml()
	{
		// False if the list is null or any entry fails its own check; an empty list passes.
		return (PlayerStorageCapacityList != null && PlayerStorageCapacityList.TrueForAll(ps => ps.CheckXml()));
	}

	public PlayerStorageCapacity GetPlayerStorageCapacity(StorageType sType)
	{
		// The enum is cast to int, so this matches the entry whose id equals the enum's numeric
		// value, or returns null.
		return PlayerStorageCapacityList.Find(s => s.StorageCapacityId == (int)sType);
	}

	public int GetStorageCapacityLevel(int storageCapacityId)
	{
		int returnVal = 0;
		PlayerStorageCapacity storageCapacity = PlayerStorageCapacityList.Find (s => s.StorageCapacityId == storageCapacityId);
		if(storageCapacity != null)
		{
			returnVal = storageCapacity.Level;
		}
		return returnVal;		
	}

	public bool HasPlayerStorage(int storageCapacityId)
	{
		return PlayerStorageCapacityList.Find (s => s.StorageCapacityId == storageCapacityId) != null;
	}

	public void IncreaseStorageLevel(int storageCapacityId)
	{
		PlayerStorageCapacity storageCapacity = PlayerStorageCapacityList.Find (s => s.StorageCapacityId == storageCapacityId);
		if(storageCapacity != null)
		{
			storageCapacity.Level++;
		}
	}

	public void SetStorageLevel(int storageCapacityId,int sLevel,int reasonId)
	{
		PlayerStorageCapacity storageCapacity = PlayerStorageCapacityList.Find (s => s.StorageCapacityId == storageCapacityId);
		if(storageCapacity != null)
		{
			if(storageCapacity.Level != sLevel)
			{
				// diff is old minus new: going from level 3 to 5 logs -2. The log call is skipped
				// when the level does not change.
				int diff = storageCapacity.Level - sLevel;
				storageCapacity.Level = sLevel;
				FluxCore.SingletonComponent<LogManager>.Instance.logDiff(reasonId, 37, diff, storageCapacity.Level, LevelManager.GetCurrentLevel(), storageCapacityId);
			}
		}
	}

	#endregion
}
