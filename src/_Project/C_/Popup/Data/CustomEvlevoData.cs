/*
 * Data types filled from XML, as the serializer attributes show, describing celebrities, custom
 * characters and NPCs, plus the list of celebrity ids the player has unlocked. Celebrity and Npc
 * keep one player id per development platform and choose one at read time from FluxManager's
 * platform; an unknown platform gives an empty string. The wardrobe items and the character linked
 * to a celebrity are resolved lazily through the managers on first access and then cached.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using FluxCore;
using com.calnero.managers.rewardManager;
using com.calnero.requirements;
using Newtonsoft.Json;

public class ActiveCelebrityCollection
{
	public List<int> UnlockedCelebrities = new List<int>();

	public bool IsUnlocked(int celebrityId)
	{
		return UnlockedCelebrities.Contains(celebrityId);
	}

	/// <summary>
	/// Adding an id that is already present does nothing, so the list holds no duplicates.
	/// </summary>
	public void UnlockCelebrity(int celebrityId)
	{
		if (!IsUnlocked(celebrityId))
		{
			UnlockedCelebrities.Add(celebrityId);
		}
	}
}

public class Celebrity
{
	public int Id;
	public string Name;
	public string Order;
	public int CustomEvlevoId;
	public string PlayerIdMaster;
	public string PlayerIdTest;
	public string PlayerIdRel;
	public com.calnero.xml.SpritePath Thumbnail;
	public com.calnero.xml.SpritePath UnlockImage;
	[XmlArray("DailyRewards"), XmlArrayItem("Reward")]
	public List<RewardData> DailyRewards = new List<RewardData>();

	private CustomEvlevo customEvlevoInfo = null;
	/// <summary>
	/// Cached after the first non-null lookup; a failed lookup leaves the cache null, so it is
	/// retried on the next access.
	/// </summary>
	[XmlIgnore]
	public CustomEvlevo CustomEvlevoInfo
	{
		get
		{
			if (customEvlevoInfo == null)
			{
				customEvlevoInfo = ManagerBase<CustomEvlevoManager>.Instance.customEvlevoCollection.GetCustomEvlevo(CustomEvlevoId);
			}
			return customEvlevoInfo;
		}
	}

	[XmlArray("Requirements"), XmlArrayItem("Requirement")]
	public List<Requirement> Requirements = new List<Requirement>();

	/// <summary>
	/// Excluded from both XML and JSON because it is derived: on the Test platform, for example, it
	/// returns PlayerIdTest.
	/// </summary>
	[XmlIgnore][JsonIgnore]
	public string PlayerId
	{
		get
		{
	        switch (FluxManager.Instance.developmentPlatform)
			{
				case DevelopmentPlatform.Release:
					return PlayerIdRel;
				case DevelopmentPlatform.Test:
					return PlayerIdTest;
				case DevelopmentPlatform.Master:
					return PlayerIdMaster;
				default:
					return string.Empty;
			}
		}
	}
}

public class CelebrityCollection
{
	[XmlElement("Celebrity")]
	public List<Celebrity> Celebrities = new List<Celebrity>();

	public bool IsCelebrity(string playerId)
	{
		return GetCelebrity(playerId) != null;
	}

	/// <summary>
	/// Compares against the platform-specific PlayerId and returns the first match, or null when
	/// none matches.
	/// </summary>
	public Celebrity GetCelebrity(string playerId)
	{
		return Celebrities.Find(c => c.PlayerId == playerId);
	}
}

[XmlRoot("CustomEvlevo")]
public class CustomEvlevo
{
	[XmlIgnore][JsonIgnore]
	private List<CustomizableItem> activeCustomizableItems;

	public GenderType Gender;
	public int Id;

	public List<string> CustomizableItems = new List<string>();

	[XmlIgnore][JsonIgnore]
	public List<CustomizableItem> ActiveCustomizableItems
	{
		get
		{
			// On first access the name list is passed through the validator, the field is replaced
			// with the result, and each name is resolved through WardrobeManager. Later edits to
			// CustomizableItems are not reflected because the resolved list stays cached.
			if (activeCustomizableItems == null)
			{
				activeCustomizableItems = new List<CustomizableItem>();
				CustomizableItems = CharacterValidator.ValidateCustomItemList(CustomizableItems);
				foreach (var item in CustomizableItems)
				{
					activeCustomizableItems.Add(ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(item));
				}
			}
			return activeCustomizableItems;
		}
	}
}

[XmlRoot("CustomEvlevoCollection")]
public class CustomEvlevoCollection
{
	[XmlElement("CustomEvlevo")]
	public List<CustomEvlevo> CustomEvlevoList = new List<CustomEvlevo>();
	public CustomEvlevo GetCustomEvlevo(int customEvlevoId)
	{
		return CustomEvlevoList.Find(c => c.Id == customEvlevoId);
	}

	/// <summary>
	/// Filters by gender (Male by default) and, when given, drops ids in discardList before picking
	/// a random entry.
	/// </summary>
	public CustomEvlevo GetRandom(List<int> discardList = null, GenderType gender = GenderType.Male)
	{
		if (discardList == null)
		{
			return CustomEvlevoList.FindAll(c => c.Gender==gender).GetRandomElement();
		}
		return CustomEvlevoList.FindAll(c => c.Gender == gender && !discardList.Contains(c.Id)).GetRandomElement();
	}
}

[XmlRoot("NPC")]
public class Npc
{
	[XmlIgnore][JsonIgnore]
	private List<CustomizableItem> activeCustomizableItems;

	public string AnonId;
	public int Id;
	public string Name;
	public string PlayerIdMaster;
	public string PlayerIdRel;
	public string PlayerIdTest;
	public NpcType Type;

	public List<string> CustomizableItems = new List<string>();

	/// <summary>
	/// The parameterless constructor is what XmlSerializer needs to create instances.
	/// </summary>
	public Npc() { }

	public Npc(int id, string name, NpcType type, List<string> customizableItems)
	{
		Id = id;
		Name = name;
		Type = type;
		// Keeps the caller's list reference rather than copying it.
		CustomizableItems = customizableItems;
	}

	[XmlIgnore][JsonIgnore]
	public List<CustomizableItem> ActiveCustomizableItems
	{
		get
		{
			if (activeCustomizableItems == null)
			{
				activeCustomizableItems = new List<CustomizableItem>();
				CustomizableItems = CharacterValidator.ValidateCustomItemList(CustomizableItems);
				foreach (var item in CustomizableItems)
				{
					activeCustomizableItems.Add(ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(item));
				}
			}
			return activeCustomizableItems;
		}
	}

	[XmlIgnore][JsonIgnore]
	public string PlayerId
	{
		get
		{
			switch (FluxManager.Instance.developmentPlatform)
			{
				case DevelopmentPlatform.Release:
					return PlayerIdRel;
				case DevelopmentPlatform.Test:
					return PlayerIdTest;
				case DevelopmentPlatform.Master:
					return PlayerIdMaster;
				default:
					return string.Empty;
			}
		}
	}
}

[XmlRoot("NPCCollection")]
public class NpcCollection
{
	[XmlElement("NPC")]
	public List<Npc> NpcList = new List<Npc>();

	public Npc FindNpc(int npcId)
	{
		return NpcList.Find(n => n.Id == npcId);
	}

	public Npc FindNpc(NpcType nType, string npcName)
	{
		return NpcList.Find(n => n.Name == npcName && n.Type == nType);
	}

	public Npc FindNpcWithFluxId(string fluxId)
	{
		return NpcList.Find(n => n.PlayerId == fluxId);
	}

	/// <summary>
	/// Returns RoomType.Room whatever the arguments are.
	/// </summary>
	public RoomType GetNpcRoomType(int npcId, string roomName)
	{
		return RoomType.Room;
	}

	public Npc GetRandomNpc(NpcType type)
	{
		return NpcList.FindAll(n => n.Type == type).GetRandomElement();
	}

	public bool IsNpc(string fluxId)
	{
		var npc = NpcList.Find(n => n.PlayerId == fluxId);
		return npc != null;
	}
}
