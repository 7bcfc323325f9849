/*
 * Represents one item held in storage, saved to JSON as item id and type plus durability, DIY
 * state and a generated id. The item definition itself is not saved; the Item property fetches it
 * lazily from the storage manager's decoration or tiled item collection and caches it. The type
 * checks below all read through Item, so they rely on that lookup finding a definition.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

public class StorageElement
{
	#region Fields

	[JsonProperty("cd")]
	public int CurrentDurability;
	[JsonProperty("gi")]
	public string GeneratedId;
	[JsonProperty("idc")]
	public bool IsDiyComplete;
	[JsonProperty("ii")]
	public int ItemId;
	[JsonProperty("it")]
	public GeneralItemType ItemType;
	private ItemBase item;

	#endregion


	#region Constructors

	public StorageElement()
	{			
	}
	
	/// <summary>
	/// On a null or empty generatedId or a null itemBase it logs a critical error and returns,
	/// leaving every field at its default.
	/// </summary>
	public StorageElement(string generatedId, ItemBase itemBase, int currentDurability = 0,bool IsDiyComplete = false)
	{
		if (string.IsNullOrEmpty(generatedId))
		{
			FluxCore.SingletonComponent<LogManager>.Instance.logError("generatedId cannot be null", FluxCore.LogPriority.Critical, "StorageElement", "StorageElement");
			return;
		}
		if (itemBase == null)
		{
			FluxCore.SingletonComponent<LogManager>.Instance.logError("itemBase cannot be null", FluxCore.LogPriority.Critical, "StorageElement", "StorageElement");
			return;
		}
		GeneratedId = generatedId;
		ItemId = itemBase.ItemInfo.Id;
		item = itemBase;
		ItemType = item.ItemInfo.Type;
		CurrentDurability = currentDurability;
		this.IsDiyComplete = IsDiyComplete;
	}

	#endregion


	#region Properties

	[JsonIgnore]
	public ItemBase Item
	{
		get
		{
			// After a successful lookup the cached item is returned directly; item types other
			// than decoration or tiled item leave it null.
			if (item == null)
			{
				if (ItemType == GeneralItemType.Decoration)
				{
					item = ManagerBase<StorageManager>.Instance.decorItemCollection.GetDecorationDetailsById(ItemId);
				}
				else if (ItemType == GeneralItemType.TiledItem)
				{
					item = ManagerBase<StorageManager>.Instance.tiledItemCollection.GetTiledItemById(ItemId);
				}
			}
			return item;
		}
	}

	#endregion


	#region Public Methods

	public bool CheckXML()
	{
		// Requires a positive item id and a durability of 0 or more.
		return ItemId > 0 && !(CurrentDurability < 0);
	}

	public bool IsBroken()
	{
		return Item.ItemInfo.Type == GeneralItemType.Decoration && ((Decoration)Item).IsInteractive && CurrentDurability == 0;
	}

	public bool IsDoItYourselfItem()
	{
		return Item.ItemInfo.Type == GeneralItemType.Decoration && ((Decoration)Item).IsDoItYourselfItem;
	}

	public bool IsGeneralTypeOf(GeneralItemType gType)
	{
		return Item.ItemInfo.Type == gType;
	}

	public bool IsSubTypeOf(TiledItemType tType)
	{
		return IsGeneralTypeOf(GeneralItemType.TiledItem) && ((TiledItem)Item).Type == tType;
	}

	public bool IsSubTypeOf(DecorationType dType)
	{
		return IsGeneralTypeOf(GeneralItemType.Decoration) && ((Decoration)Item).Type == dType;
	}

	#endregion
}
