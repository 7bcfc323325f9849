/*
 * Records one owned item for save data under short JSON keys: type, id, name and active flag. It
 * resolves the full item definition from WardrobeManager on demand. Each typed property looks up
 * by ItemId alone and caches a non-null result; a null result is looked up again on the next
 * access.
 */
using FluxCore;
using Newtonsoft.Json;
using UnityEngine;

public class WardrobeElement
{
	[JsonProperty("ia")]
	public bool IsActive;

	[JsonProperty("ii")]
	public int ItemId;

	[JsonProperty("in")]
	public string ItemName;

	[JsonProperty("t")]
	public CustomizableItemType Type;

	private BodyPart bodyPart;

	private CustomizableItem cItem;

	private CustomizableItemSet customSet;

	private Dress dress;

	/// <summary>
	/// Lets Newtonsoft.Json build an instance before it fills the fields.
	/// </summary>
	public WardrobeElement()
	{
	}

	/// <summary>
	/// Copies kind, id and name, and starts inactive. A null item logs an error and leaves id 0,
	/// which CheckXml rejects.
	/// </summary>
	public WardrobeElement(CustomizableItem cItem)
	{
		if (cItem == null)
		{
			SingletonComponent<LogManager>.Instance.logError("cItem cannot be null", LogPriority.Low, "WardrobeElement", "WardrobeElement", null);
			return;
		}
		Type = cItem.ItemType;
		ItemId = cItem.ItemInfo.Id;
		ItemName = cItem.ItemInfo.Name;
		IsActive = false;
	}

	[JsonIgnore]
	public BodyPart BodyPart
	{
		get
		{
			if (bodyPart == null)
			{
				bodyPart = ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<BodyPart>(ItemId);
			}
			return bodyPart;
		}
	}

	[JsonIgnore]
	public CustomizableItem CustomizableItem
	{
		get
		{
			if (cItem == null)
			{
				cItem = ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(ItemId);
			}
			return cItem;
		}
	}

	[JsonIgnore]
	public CustomizableItemSet CustomSet
	{
		get
		{
			if (customSet == null)
			{
				customSet = ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItemSet>(ItemId);
			}
			return customSet;
		}
	}

	[JsonIgnore]
	public Dress Dress
	{
		get
		{
			if (dress == null)
			{
				dress = ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<Dress>(ItemId);
			}
			return dress;
		}
	}

	public void Activate(bool activate)
	{
		IsActive = activate;
	}

	/// <summary>
	/// Any id of 0 or less fails, which makes Wardrobe.CheckXml fail too.
	/// </summary>
	public bool CheckXml()
	{
		return ItemId > 0;
	}
}
