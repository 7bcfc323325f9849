/*
 * Keeps the player's stored decoration and tiled items, reads them from and writes them back to
 * the "Storage" and "PlayerStorageCapacities" data records, builds decoration game objects, and
 * tracks storage capacity levels. InitializeManager loads three XML collections, waits until all
 * three callbacks have counted in, waits for the data manager, then loads stored elements and adds
 * missing player capacity entries. After that it waits for the game and skill managers, marks
 * itself ready and sets the decoration capacity level. The add and remove methods change
 * storage.StorageElements and then call NotifyDelegates, which raises the subscriber events and
 * then calls Save. Save writes only once the manager is ready.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

using com.calnero.requirements;
using UnityEngine;


public class StorageManager : ManagerBase<StorageManager>
{
	#region Private

	/// <summary>
	/// Subscribers are attached and detached in pairs through AddDelegate and RemoveDelegate, and
	/// both events are raised only from NotifyDelegates.
	/// </summary>
	private delegate void StorageElementAddedEvent(StorageElement element);

	private event StorageElementAddedEvent StorageElementAdded;

	private delegate void StorageElementRemovedEvent(StorageElement element);

	private event StorageElementRemovedEvent StorageElementRemoved;

	#endregion

	public DecorationCollection decorItemCollection;
	/// <summary>
	/// Filled in InitializeManager with two game settings, in order: DecorationNeedLevel1, then
	/// DecorationNeedLevel2.
	/// </summary>
	public List<int> decorNeedLevels = new List<int>();
	/// <summary>
	/// Holds the player's current level for each storage capacity definition, keyed by the
	/// definition's Id.
	/// </summary>
	public PlayerStorageCapacityCollection playerStorageCapacityCollection = new PlayerStorageCapacityCollection();
	public StorageCapacityCollection storageCapacityCollection;
	/// <summary>
	/// The in-memory list of stored elements is the source that SaveFluxData writes out in full.
	/// </summary>
	public Storage storage = new Storage();
	public TiledItemCollection tiledItemCollection;

	/// <summary>
	/// Sums every stored element's price after converting it to SD currency; for example, three
	/// elements each converting to 100 give 300, and an empty storage gives 0.
	/// </summary>
	public int CalculateStorageDecorationValue()
	{
		int totalValue = 0;
		foreach (StorageElement item in this.storage.StorageElements)
		{
			totalValue += ManagerBase<InventoryManager>.Instance.ConvertCurrency(item.Item.ItemInfo.Price, CurrencyTypes.SD).Amount;
		}
		return totalValue;
	}

	/// <summary>
	/// Checks the floor and wall tile of each active room and stops at the first room that uses the
	/// id.
	/// </summary>
	public bool IsTiledItemExistsInAnyRoom(int tiledItemId)
	{
		bool result = false;

		foreach (Room room in ManagerBase<HouseManager>.Instance.activeRooms)
		{

			if (room.Background.FloorTileId == tiledItemId || room.Background.WallTileId == tiledItemId)
			{
				result = true;
				break;
			}

		}

		return result;
	}


	/// <summary>
	/// Replaces the in-memory storage with the elements in the "Storage" record; if that record is
	/// absent, the current list is left unchanged.
	/// </summary>
	public void LoadFluxData()
	{
		FluxStorageData fluxStorageData = FluxCore.DataGenerator.DataManager.Instance.GetFluxData<FluxStorageData>("Storage");
		if (fluxStorageData != null)
		{
			this.storage.StorageElements.Clear();
			foreach (KeyValuePair<string, FluxStorageDecorationItemData> item in fluxStorageData.DecorationItems)
			{
				try
				{
					// The record key becomes the element's generated id, and a nonzero
					// IsDIYComplete value turns into true.
					StorageElement element = new StorageElement(item.Key, this.GetItemBase(item.Value.Name), item.Value.Durability, Convert.ToBoolean(item.Value.IsDIYComplete));
					// Elements that fail CheckXML are silently dropped, while an exception for one
					// item is logged and the loop moves on to the next item.
					if (element.CheckXML())
					{
						this.storage.StorageElements.Add(element);
					}
				}
				catch (Exception)
				{
					FluxCore.SingletonComponent<LogManager>.Instance.logError("StorageElement creation error", FluxCore.LogPriority.Medium, "StorageManager", "LoadFluxData");
				}
				
			}

			FluxCore.SingletonComponent<LogManager>.Instance.log("FluxData is loaded", FluxCore.LogPriority.Medium, "StorageManager", "LoadFluxData");
		}

		FluxPlayerStorageCapacitiesData fluxPlayerCapacityData = FluxCore.DataGenerator.DataManager.Instance.GetFluxData<FluxPlayerStorageCapacitiesData>("PlayerStorageCapacities");
		if (fluxPlayerCapacityData != null)
		{
			// When the player already has a decoration capacity level above zero, that level is
			// written into the loaded record.
			PlayerStorageCapacity playerCapacity = this.playerStorageCapacityCollection.GetPlayerStorageCapacity(StorageType.Decoration);
			if (playerCapacity != null && playerCapacity.Level > 0)
			{
				fluxPlayerCapacityData.DecorationStoreCapacity = playerCapacity.Level;
			}
		}

	}

	/// <summary>
	/// Rebuilds both records from memory and syncs them, but does nothing at all while
	/// sendToServerImmediately is false.
	/// </summary>
	public void SaveFluxData()
	{
		if (sendToServerImmediately == false)
		{
			return;
		}

		FluxStorageData fluxStorageData = FluxCore.DataGenerator.DataManager.Instance.GetFluxData<FluxStorageData>("Storage");
		if (fluxStorageData != null)
		{
			// Both item maps are cleared first, so the record ends up holding exactly the current
			// elements; tiled items are cleared and not written back.
			fluxStorageData.DecorationItems.Clear();
			fluxStorageData.TiledItems.Clear();
			foreach (StorageElement element in this.storage.StorageElements)
			{
				// When two elements share a generated id, the first one is written and each later
				// one is only logged, so it is lost from the saved record.
				if (!fluxStorageData.DecorationItems.ContainsKey(element.GeneratedId.ToString()))
				{
					fluxStorageData.DecorationItems.Add(element.GeneratedId.ToString(), new FluxStorageDecorationItemData(element.GeneratedId, element.Item.ItemInfo.Name, 1, element.CurrentDurability, Convert.ToInt32(element.IsDiyComplete)));
				}
				else
				{

					FluxCore.SingletonComponent<LogManager>.Instance.log(FluxCore.FluxUtils.stringArrayToString(new string[]
					{
						"Storage elements have same generatedId : ", element.GeneratedId.ToString()
					}), FluxCore.LogPriority.Medium, "StorageManager", "SaveFluxData");
				}
			}

			FluxCore.DataGenerator.DataManager.Instance.SyncFluxData("Storage", fluxStorageData);
			FluxCore.SingletonComponent<LogManager>.Instance.log("FluxData Saved", FluxCore.LogPriority.Medium, "StorageManager", "SaveFluxData");
		}

		FluxPlayerStorageCapacitiesData fluxPlayerCapacityData = FluxCore.DataGenerator.DataManager.Instance.GetFluxData<FluxPlayerStorageCapacitiesData>("PlayerStorageCapacities");
		if (fluxPlayerCapacityData != null)
		{
			// Decoration subtype 0 is the only capacity level written back.
			fluxPlayerCapacityData.DecorationStoreCapacity = this.GetStorageCapacityLevel(StorageType.Decoration, 0);
			FluxCore.DataGenerator.DataManager.Instance.SyncFluxData("PlayerStorageCapacities", fluxPlayerCapacityData);
		}
		
	}


	/// <summary>
	/// Raises the event that matches eventType and then saves; a null element is logged and returns
	/// before any event or save.
	/// </summary>
	private void NotifyDelegates(StorageEventType eventType, StorageElement sElement)
	{
		if(sElement == null)
		{
			FluxCore.SingletonComponent<LogManager>.Instance.logError("Storage Element is null", FluxCore.LogPriority.Medium, "StorageManager", "NotifyDelegates");
			return;
		}
		switch (eventType)
		{
			case StorageEventType.StorageElementAdded:
				if(this.StorageElementAdded != null)
				{
					this.StorageElementAdded.Invoke(sElement);
				}
				break;
			case StorageEventType.StorageElementRemoved:
				if(StorageElementRemoved != null)
				{
					StorageElementRemoved.Invoke(sElement);
				}
				break;
			default:
				break;
		}

		this.Save();

	}

	/// <summary>
	/// Runs Init when Unity starts the component.
	/// </summary>
	private void Start()
	{
		this.Init();
	}


	public List<Decoration> GetUnlockedDecorationsForLevelLimit(int level)
	{
		// Keeps only decorations shown in the menu whose required level equals level exactly, not
		// those at or below it.
		return this.decorItemCollection.DecorationList.FindAll(d => d.ItemInfo.ShowInMenu && d.ItemInfo.GetRequiredLevel() == level);
	}

	public override IEnumerator InitializeManager()
	{
		// Each of the three load callbacks increments initializedBundleCounter, and the WaitUntil
		// below resumes only when the count reaches exactly 3, so adding or removing a load here
		// means changing that number too.
		FluxCore.SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<DecorationCollection>("DecorationItems", delegate(DecorationCollection loadedDecorItemCollection)
		{
			this.decorItemCollection = loadedDecorItemCollection;
			// Repair drops are sorted by ascending Order as soon as they arrive.
			this.decorItemCollection.RepairDropList.Sort((d1, d2) => d1.Order.CompareTo(d2.Order));	
			initializedBundleCounter++;
		}, false, XmlSourceType.Local);
		FluxCore.SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<TiledItemCollection>("TiledItems", delegate(TiledItemCollection loadedTiledItemCollection)
		{
			this.tiledItemCollection = loadedTiledItemCollection;
			initializedBundleCounter++;
		}, false, XmlSourceType.Local);
		FluxCore.SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<StorageCapacityCollection>("StorageCapacities", delegate(StorageCapacityCollection loadedStorageCapacityCollection)
		{
			storageCapacityCollection = loadedStorageCapacityCollection;
			initializedBundleCounter++;
		}, false, XmlSourceType.Local);

		yield return new WaitUntil(() => initializedBundleCounter == 3);

		yield return FluxCore.DataGenerator.DataManager.WaitForActivation();

		// Elements need both collections in place, because GetItemBase searches decorations and
		// then tiled items.
		LoadFluxData();

		// Runs after LoadFluxData so that every capacity definition has a player entry, at level 1
		// if none existed.
		CheckStorageCapacities();
		FluxCore.SingletonComponent<LogManager>.Instance.log(FluxCore.FluxUtils.stringArrayToString(new string[]
		{
			this.decorItemCollection.DecorationList.Count.ToString(),
			" Decoration Item Loaded"
		}), FluxCore.LogPriority.Medium);
		FluxCore.SingletonComponent<LogManager>.Instance.log(FluxCore.FluxUtils.stringArrayToString(new string[]
		{
			storage.StorageElements.Count.ToString(),
			" Storage Element Loaded"
		}), FluxCore.LogPriority.Medium);
		FluxCore.SingletonComponent<LogManager>.Instance.log(FluxCore.FluxUtils.stringArrayToString(new string[]
		{
			this.tiledItemCollection.TiledItemList.Count.ToString(),
			" Tiled Item Loaded"
		}), FluxCore.LogPriority.Medium);
		FluxCore.SingletonComponent<LogManager>.Instance.log(FluxCore.FluxUtils.stringArrayToString(new string[]
		{
			this.storageCapacityCollection.StorageCapacityList.Count.ToString(),
			" Storage Capacity Loaded"
		}), FluxCore.LogPriority.Medium);
		
		yield return ManagerBase<GameManager>.WaitForActivation();
		yield return ManagerBase<SkillManager>.WaitForActivation();

		// The manager is marked ready before the capacity update, so Save calls made from here on
		// are no longer skipped by the IsReady check.
		this.SetManagerReady();
		this.decorNeedLevels.Clear();
		this.decorNeedLevels.Add(ManagerBase<GameManager>.Instance.GetGameSettingInt("DecorationNeedLevel1"));
		this.decorNeedLevels.Add(ManagerBase<GameManager>.Instance.GetGameSettingInt("DecorationNeedLevel2"));
		ManagerBase<StorageManager>.Instance.UpdateStorageCapacity(StorageType.Decoration, 0, 0);
	}

	public override void InitializeRequiredBundles()
	{
		// These names match the three collections loaded in InitializeManager.
		prioritizedBundles.Add("DecorationItems");
		prioritizedBundles.Add("TiledItems");
		prioritizedBundles.Add("StorageCapacities");
	}

	public override void Save()
	{
		if (!this.IsReady())
		{
			return;
		}
		// Saving goes ahead when either the storage or the player capacity collection passes its
		// CheckXml.
		if (this.storage != null && this.storage.CheckXml() || this.playerStorageCapacityCollection != null && this.playerStorageCapacityCollection.CheckXml())
		{
			this.SaveFluxData();
		}
	}

	public StorageElement FindInStorageWithId(int itemId)
	{
		// Returns the first element with a matching item id, or null when there is none.
		return this.storage.StorageElements.Find((StorageElement x) => x.ItemId == itemId);
	}

	public StorageElement FindInStorageWithName(string itemName)
	{
		return this.storage.StorageElements.Find((StorageElement x) => x.Item.ItemInfo.Name == itemName);
	}

	/// <summary>
	/// Asks for one lucky drop and returns the first one produced, or null when none is returned.
	/// </summary>
	public Drop GetLuckyRepairDrop()
	{
		foreach (Drop current in this.decorItemCollection.RepairDropList.GetLuckyDrops(1))
		{
			return current;
		}
		return null;
	}

	/// <summary>
	/// The ContextMenu attribute lets this be run from the component's menu in the Unity inspector.
	/// </summary>
	[ContextMenu("Print Storage Details")]
	private void PrintStorageDetails()
	{
		foreach (StorageElement current in this.storage.StorageElements)
		{
			FluxCore.SingletonComponent<LogManager>.Instance.log("StorageElement --> " + current.Item.ItemInfo.Name, FluxCore.LogPriority.Medium);
		}
	}

	/// <summary>
	/// Builds a storage element from a placed decoration object, using its controller's generated
	/// id and DIY flag.
	/// </summary>
	public void AddElementToStorage(GameObject decorGo)
	{
		if (decorGo == null)
		{
			FluxCore.SingletonComponent<LogManager>.Instance.logError("decorGo cannot be null", FluxCore.LogPriority.Medium, "StorageManager", "AddElementToStorage");
			return;
		}
		DecorationItemController component = decorGo.GetComponent<DecorationItemController>();
		// The decoration is looked up again by name, so a name that is missing from the collection
		// adds nothing and raises no event.
		Decoration decoration = this.decorItemCollection.GetDecorationDetailsByName(component.decorationDetails.ItemInfo.Name);
		if (decoration != null)
		{
			// Durability stays 0 when the object has no DecorationDurability component.
			int durabilityLeft = 0;
			DecorationDurability decorationDurability = decorGo.GetComponent<DecorationDurability>();
			if (decorationDurability != null)
			{
				durabilityLeft = decorationDurability.currentDurability;
			}
			StorageElement sElement = new StorageElement(component.generatedId, decoration, durabilityLeft, component.isDIYComplete);
			this.storage.StorageElements.Add(sElement);
			this.NotifyDelegates(StorageEventType.StorageElementAdded, sElement);
		}
	}

	/// <summary>
	/// A null element is not added, and NotifyDelegates then logs the null and skips the event and
	/// the save.
	/// </summary>
	public void AddElementToStorage(StorageElement sElement)
	{
		if (sElement != null)
		{
			this.storage.StorageElements.Add(sElement);
		}
		this.NotifyDelegates(StorageEventType.StorageElementAdded, sElement);
	}

	/// <summary>
	/// Creates a new element with a fresh generated id from HouseManager and returns it, or returns
	/// null when the id matches no decoration or tiled item.
	/// </summary>
	public StorageElement AddElementToStorage(int itemId)
	{
		StorageElement result = null;
		ItemBase iBase = this.GetItemBase(itemId);
		if (iBase != null)
		{
			result = new StorageElement(ManagerBase<HouseManager>.Instance.GetGeneratedIdCounterString(), iBase, 0, false);
			// Decorations start at their full Durability, while tiled items keep 0.
			if (iBase.ItemInfo.Type == GeneralItemType.Decoration)
			{
				result.CurrentDurability = ((iBase as Decoration).Durability);
			}
			this.storage.StorageElements.Add(result);
			this.NotifyDelegates(StorageEventType.StorageElementAdded, result);
		}
		return result;
	}

	/// <summary>
	/// Turns a child of a model into an invisible trigger slot attached to the decoration object.
	/// </summary>
	public void AddSlotToDecoration(GameObject decorGo, GameObject slot)
	{
		if (decorGo == null)
		{
			FluxCore.SingletonComponent<LogManager>.Instance.logError("decorGo cannot be null", FluxCore.LogPriority.Medium, "StorageManager", "AddSlotToDecoration");
			return;
		}
		if (slot == null)
		{
			FluxCore.SingletonComponent<LogManager>.Instance.logError("slot cannot be null", FluxCore.LogPriority.Medium, "StorageManager", "AddSlotToDecoration");
			return;
		}
		BoxCollider boxCollider = slot.AddComponent<BoxCollider>();
		boxCollider.isTrigger = true;
		// The local position is read before reparenting and set again afterwards, so the slot
		// keeps the same offset under its new parent instead of keeping its world position.
		Vector3 localPosition = slot.transform.localPosition;
		slot.transform.parent = decorGo.transform;
		slot.transform.localPosition = localPosition;
		// Center is placed to local zero
		boxCollider.center = Vector3.zero;

		// Destroy is deferred to the end of the frame, so the renderer and filter still exist for
		// the rest of this call.
		UnityEngine.Object.Destroy(slot.GetComponent<MeshRenderer>());
		UnityEngine.Object.Destroy(slot.GetComponent<MeshFilter>());

		// In Unity, trigger events need a Rigidbody on at least one of the colliders, and gravity
		// is switched off so the slot does not fall.
		Rigidbody rb=	slot.AddComponent<Rigidbody>();
		rb.useGravity = false;
		slot.tag = "Slot";
		slot.layer = LayerMask.NameToLayer("Decorations");
	}

	/// <summary>
	/// Builds a decoration object from the template prefab, or from a bare object with the needed
	/// components if the prefab is missing. It waits for its mesh and material to load, configures
	/// components from the decoration's flags, and then passes the object to callback.
	/// </summary>
	public IEnumerator CreateDecoration(Decoration decorationDetails, string generatedId = "", bool isAttached = false, Transform parent = null, Action<GameObject> callback = null)
	{
		GameObject decorationTemplate = Resources.Load<GameObject>("Prefabs/DecorationItemTemplate");
		GameObject decorationItem = (decorationTemplate == null) ? new GameObject("DecorationItemTemplate", typeof(MeshFilter), typeof(MeshRenderer), typeof(Animator), typeof(PlayMakerFSM), typeof(DecorationItemController)) : UnityEngine.Object.Instantiate(decorationTemplate) as GameObject;
		decorationItem.name = decorationDetails.ItemInfo.Name;
		decorationItem.transform.position = Vector3.zero;
		// An empty generatedId gets a new one from HouseManager, and a null parent falls back to
		// the object tagged "Decorations".
		if (string.IsNullOrEmpty(generatedId))
		{
			generatedId = ManagerBase<HouseManager>.Instance.GetGeneratedIdCounterString();
		}
		if (parent == null)
		{
			parent = GameObject.FindGameObjectWithTag("Decorations").transform;
		}
		if (!isAttached)
		{
			decorationItem.transform.parent = parent;
		}
		// Each of the two loader callbacks decrements requestCount, and the WaitUntil resumes once
		// both the mesh and the material have arrived, in either order.
		int requestCount = 2;
		GameObject decorModelGO = null;
		Material decorMat = null;
		StartCoroutine(DecorationModelStorage.GetDecorationModel(decorationDetails.ItemInfo.ModelInfo.MeshName, delegate(GameObject go)
		{
			decorModelGO = go;
			requestCount--;
		}));
		MaterialInfo matInfo = decorationDetails.ItemInfo.ModelInfo.GetMaterialInfo(0);
		StartCoroutine(DecorationModelStorage.GetDecorationMaterial(matInfo.AssetName, delegate(Material mat)
		{
			decorMat = mat;
			requestCount--;
		}));
		yield return new WaitUntil(() => requestCount == 0);
		decorModelGO.transform.position = Vector3.zero;
		List<GameObject> slotList = new List<GameObject>();
		// Names are matched without regard to case: children starting with "attachable_slot" are
		// collected and turned into slots afterwards, and children starting with "locator_" are
		// moved onto the decoration object with their local position kept.
		foreach (Transform child in decorModelGO.GetComponentsInChildren<Transform>(true))
		{
			if (child.name.ToLowerInvariant().StartsWith("attachable_slot"))
			{
				slotList.Add(child.gameObject);
			}
			else if (child.name.ToLowerInvariant().StartsWith("locator_"))
			{
				Vector3 localPosition = child.localPosition;
				child.parent = decorationItem.transform;
				child.localPosition = localPosition;
			}
		}
		foreach (GameObject current in slotList)
		{
			this.AddSlotToDecoration(decorationItem, current);
		}
		// The mesh is copied before the loaded model is destroyed, because the model is no longer
		// needed after this.
		decorationItem.GetComponent<MeshFilter>().mesh = decorModelGO.GetComponent<MeshFilter>().sharedMesh;
		UnityEngine.Object.Destroy(decorModelGO);
		MeshRenderer decorItemMeshRenderer = decorationItem.GetComponent<MeshRenderer>();
		// The renderer stays hidden until the material is applied near the end, so the object does
		// not show up without its material.
		decorItemMeshRenderer.enabled = false;
		BoxCollider col = decorationItem.AddComponent<BoxCollider>();
		col.enabled = false;
		col.isTrigger = true;
		if (decorationDetails.IsAttachable)
		{
			decorationItem.AddComponent<DecorationAttachable>();
		}
		if (decorationDetails.IsContainer)
		{
			decorationItem.AddComponent<DecorationAttachContainer>();
		}
		else
		{
			// Only containers keep their slots; the loop runs backwards because DestroyImmediate
			// removes the child at once and shifts the indices of the later children.
			for (int i = decorationItem.transform.childCount - 1; i >= 0; i--)
			{
				Transform child2 = decorationItem.transform.GetChild(i);
				if (child2.CompareTag("Slot"))
				{
					UnityEngine.Object.DestroyImmediate(child2.gameObject);
				}
			}
		}
		DecorationItemController decorController = decorationItem.GetComponent<DecorationItemController>();
		decorController.decorationId = decorationDetails.ItemInfo.Id;
		decorController.decorationDetails = decorationDetails;
		decorController.generatedId = generatedId;
		decorController.ResetLastPosition();
		if (decorationDetails.IsInteractive)
		{
			InteractiveDecorationItem interactiveItem = decorationItem.AddComponent<InteractiveDecorationItem>();
			interactiveItem.activeActionParam = decorationDetails.GetActionParameter();
			decorationItem.AddComponent<DecorationDurability>().SetDurabilityDetails(decorationDetails.Durability);
		}

		if (decorationDetails.IsInteractive)
		{
			ItemController itemController;
			if (decorationDetails.IsSkillItem())
			{
				itemController = decorationItem.AddComponent<SkillItemController>();
				decorationItem.AddComponent<SkillItemIndicatorUI>().DecorationController = decorController;
			}
			else
			{
				itemController = decorationItem.AddComponent<NeedItemController>();
				decorationItem.AddComponent<NeedDecorationIndicatorUI>().DecorationController = decorController;
			}
			// int.Parse throws a FormatException if generatedId is not numeric, and in that case
			// the coroutine stops before the object is marked ready or the callback runs.
			itemController.generatedDecorationId = int.Parse(generatedId);
			itemController.decorationId = decorationDetails.ItemInfo.Id;
		}
		if (decorationDetails.IsDoItYourselfItem)
		{
			decorationItem.AddComponent<DecorationDIY>();
		}

		decorMat.PrepareMaterial(matInfo, true);
		decorItemMeshRenderer.material = decorMat;
		decorItemMeshRenderer.enabled = true;
		decorationItem.GetComponent<DecorationItemController>().isReady = true;
		// A shadow is kept only for floor decorations, where it follows the box collider; any
		// other type destroys it.
		Shadow shadow = decorationItem.GetComponentInChildren<Shadow>();
		if (shadow != null)
		{
			if (decorationDetails.Type == DecorationType.Floor)
			{
				shadow.targetBoxCollider = col;
				shadow.UpdateShadow();
			}
			else
			{
				UnityEngine.Object.Destroy(shadow.gameObject);
			}
		}

		IsObjectLoaded isObjLoaded = NGUITools.AddMissingComponent<IsObjectLoaded>(decorationItem);
		isObjLoaded.SetReady();

		if (callback != null)
		{
			callback(decorationItem);
		}
	}

	/// <summary>
	/// Returns true when nothing is missing, and that includes a null or non-DIY decoration,
	/// because those cases return an empty list.
	/// </summary>
	public bool DoesContainDiyRequirements(Decoration decoration)
	{
		return this.GetMissingDiyItemsForDecoration(decoration).Count == 0;
	}

	/// <summary>
	/// Prices each missing DIY item in HD currency: SD-priced items are converted and then
	/// multiplied by the missing quantity, so 3 missing items that each convert to 2 give 6, while
	/// other prices use their amount as it is.
	/// </summary>
	public int GetDiyCashBuyoutCompletePrice(Decoration decoration)
	{
		List<ItemIdWithQuantity> missingDiyItemsForDecoration = ManagerBase<StorageManager>.Instance.GetMissingDiyItemsForDecoration(decoration);
		int cashPrice = 0;
		foreach (ItemIdWithQuantity missingItem in missingDiyItemsForDecoration)
		{
			// Items that CollectibleItemManager cannot find are skipped and add nothing to the
			// price.
			CollectibleItem item = ManagerBase<CollectibleItemManager>.Instance.GetItem(missingItem.ItemId);
			if (!(item == null))
			{
				if (item.ItemInfo.Price.CurrencyType == CurrencyTypes.SD)
				{
					cashPrice += ManagerBase<InventoryManager>.Instance.ConvertCurrency(item.ItemInfo.Price, CurrencyTypes.HD).Amount * missingItem.Quantity;
				}
				else
				{
					cashPrice += item.ItemInfo.Price.Amount * missingItem.Quantity;
				}
			}
		}
		return cashPrice;
	}

	public List<ItemIdWithQuantity> GetMissingDiyItemsForDecoration(Decoration decoration)
	{
		List<ItemIdWithQuantity> list = new List<ItemIdWithQuantity>();
		if (decoration == null)
		{
			FluxCore.SingletonComponent<LogManager>.Instance.logError("Given decoration is null", FluxCore.LogPriority.Medium, "StorageManager", "getMissingDIYItemsForDecoration");
			return list;
		}
		if (!decoration.IsDoItYourselfItem)
		{
			FluxCore.SingletonComponent<LogManager>.Instance.logError(FluxCore.FluxUtils.stringArrayToString(new string[]
			{
				"Given decoration ",
				decoration.ItemInfo.Name,
				" is not a DIY item"
			}), FluxCore.LogPriority.Medium, "StorageManager", "getMissingDIYItemsForDecoration");
			return list;
		}
		// For each requirement the player owns too few of, the shortfall is added; for example,
		// needing 5 while holding 2 adds an entry with quantity 3.
		foreach (ItemIdWithQuantity current in decoration.DoItYourselfRequirementCollectibleItemIds)
		{
			if (ManagerBase<CollectibleItemManager>.Instance.GetPlayerItemQuantity(current.ItemId) < current.Quantity)
			{
				list.Add(new ItemIdWithQuantity(current.ItemId, current.Quantity - ManagerBase<CollectibleItemManager>.Instance.GetPlayerItemQuantity(current.ItemId)));
			}
		}
		return list;
	}

	public bool IsItemExist(int itemId)
	{
		ItemBase iBase = this.GetItemBase(itemId);
		return !(iBase == null);
	}

	/// <summary>
	/// List.Remove takes out only the first matching element, and the event and save happen only
	/// when something was removed.
	/// </summary>
	public bool RemoveElementFromStorage(StorageElement sElement)
	{
		bool validRemove = this.storage.StorageElements.Remove(sElement);
		if (validRemove)
		{
			this.NotifyDelegates(StorageEventType.StorageElementRemoved, sElement);
		}
		return validRemove;
	}


	/// <summary>
	/// Searches decorations by name first and then tiled items; an empty name or no match logs an
	/// error and returns null.
	/// </summary>
	private ItemBase GetItemBase(string itemName)
	{
		if (string.IsNullOrEmpty(itemName))
		{
			FluxCore.SingletonComponent<LogManager>.Instance.logError("ItemName is null", FluxCore.LogPriority.High);
			return null;
		}
		ItemBase itemBase = this.decorItemCollection.GetDecorationDetailsByName(itemName);
		if (itemBase == null)
		{
			itemBase = this.tiledItemCollection.TiledItemList.Find((TiledItem t) => t.ItemInfo.Name == itemName);
		}
		if (itemBase == null)
		{
			FluxCore.SingletonComponent<LogManager>.Instance.logError(FluxCore.FluxUtils.stringArrayToString(new string[]
			{
				"ItemBase is null --> ",
				itemName
			}), FluxCore.LogPriority.High);
		}
		return itemBase;
	}

	/// <summary>
	/// Uses the same order as the name lookup: decorations first, then tiled items.
	/// </summary>
	private ItemBase GetItemBase(int itemId)
	{
		ItemBase itemBase = this.decorItemCollection.GetDecorationDetailsById(itemId);
		if (itemBase == null)
		{
			itemBase = this.tiledItemCollection.GetTiledItemById(itemId);
		}
		if (itemBase == null)
		{
			FluxCore.SingletonComponent<LogManager>.Instance.logError(FluxCore.FluxUtils.stringArrayToString(new string[]
			{
				"ItemBase is null",
				itemId.ToString()
			}), FluxCore.LogPriority.High);
		}
		return itemBase;
	}

	/// <summary>
	/// Searches only the collection for the given type, so any type other than Decoration or
	/// TiledItem always logs an error and returns null.
	/// </summary>
	private ItemBase GetItemBase(int itemId, GeneralItemType itemType)
	{
		ItemBase itemBase = null;
		if (itemType == GeneralItemType.Decoration)
		{
			itemBase = this.decorItemCollection.GetDecorationDetailsById(itemId);
		}
		else if (itemType == GeneralItemType.TiledItem)
		{
			itemBase = this.tiledItemCollection.GetTiledItemById(itemId);
		}
		if (itemBase == null)
		{
			FluxCore.SingletonComponent<LogManager>.Instance.logError(FluxCore.FluxUtils.stringArrayToString(new string[]
			{
				"ItemBase is null",
				itemId.ToString()
			}), FluxCore.LogPriority.High);
		}
		return itemBase;
	}

	/// <summary>
	/// Subscribers that do not implement IStorageSubscriber are ignored, and adding the same
	/// subscriber twice makes each event reach it twice.
	/// </summary>
	public void AddDelegate(ISubscriber subscriber)
	{
		IStorageSubscriber storageSubscriber = subscriber as IStorageSubscriber;
		if (storageSubscriber != null)
		{
			this.StorageElementAdded += storageSubscriber.StorageElementAdded;
			this.StorageElementRemoved += storageSubscriber.StorageElementRemoved;
		}
	}

	public void RemoveDelegate(ISubscriber subscriber)
	{
		IStorageSubscriber storageSubscriber = subscriber as IStorageSubscriber;
		if (storageSubscriber != null)
		{
			this.StorageElementAdded -= storageSubscriber.StorageElementAdded;
			this.StorageElementRemoved -= storageSubscriber.StorageElementRemoved;
		}
	}

	public int GetCurrentQuantityOfStorage(StorageType type, int subType = 0)
	{
		return this.GetCurrentQuantityOfStorage(this.storageCapacityCollection.StorageCapacityList.Find((StorageCapacity s) => s.Type == type && s.SubType == subType));
	}

	/// <summary>
	/// Only the Decoration type is counted, by counting the stored elements whose ItemType is
	/// Decoration; any other type or a null capacity gives 0.
	/// </summary>
	public int GetCurrentQuantityOfStorage(StorageCapacity sCapacity)
	{
		int result = 0;
		if (sCapacity != null)
		{
			StorageType type = sCapacity.Type;
			if (type == StorageType.Decoration)
			{
				result = this.storage.StorageElements.FindAll((StorageElement se) => se.ItemType == GeneralItemType.Decoration).Count;
			}
		}
		return result;
	}

	/// <summary>
	/// An sLevel of 0 means the player's current level for this capacity is used.
	/// </summary>
	public int GetMaxStorageCapacity(StorageType type, int subType = 0, int sLevel = 0)
	{
		StorageCapacity capacityDetails = this.storageCapacityCollection.StorageCapacityList.Find((StorageCapacity s) => s.Type == type && s.SubType == subType);
		if (sLevel == 0)
		{
			sLevel = this.GetStorageCapacityLevel(capacityDetails);
		}
		return capacityDetails.GetStorageCapacity(sLevel);
	}

	public StorageCapacity GetStorageCapacityDetails(StorageType type, int subType = 0)
	{
		return this.storageCapacityCollection.StorageCapacityList.Find((StorageCapacity s) => s.Type == type && s.SubType == subType);
	}

	public int GetStorageCapacityLevel(StorageType type, int subType = 0)
	{
		StorageCapacity sCapacity = this.storageCapacityCollection.StorageCapacityList.Find((StorageCapacity s) => s.Type == type && s.SubType == subType);
		return this.GetStorageCapacityLevel(sCapacity);
	}

	/// <summary>
	/// Checks whether amount more items still fit; with a maximum of 20 and 19 stored, an amount of
	/// 1 gives true (20 &gt;= 20) and an amount of 2 gives false.
	/// </summary>
	public bool HasStorageCapacity(StorageType type, int subType = 0, int amount = 1)
	{
		bool result = false;
		int storageCapacity = this.GetMaxStorageCapacity(type, subType, 0);
		int currentQuantityOfStorage = this.GetCurrentQuantityOfStorage(type, subType);
		if (storageCapacity >= currentQuantityOfStorage + amount)
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Goes through every level in list order and keeps the last one whose requirements are all
	/// met, so with levels 1, 2 and 3 where only 1 and 2 pass, the result is 2. If no level passes,
	/// the result defaults to 1.
	/// </summary>
	public void UpdateStorageCapacity(StorageType type, int subType = 0, int reasonId = 0)
	{
		int targetLevel = 1;
		StorageCapacity storageCapacityDetails = this.GetStorageCapacityDetails(type, subType);
		for (int i = 0; i < storageCapacityDetails.StorageLevelList.Count; i++)
		{
			List<Requirement> missingRequirements = storageCapacityDetails.StorageLevelList[i].Requirements.CheckRequirementList();
			if (missingRequirements.Count == 0)
			{
				targetLevel = storageCapacityDetails.StorageLevelList[i].Level;
			}
		}
		this.playerStorageCapacityCollection.SetStorageLevel(storageCapacityDetails.Id, targetLevel, reasonId);
	}

	/// <summary>
	/// Adds a level-1 player entry for each capacity definition that the player does not have yet,
	/// and leaves existing entries as they are.
	/// </summary>
	private void CheckStorageCapacities()
	{
		foreach (StorageCapacity c in this.storageCapacityCollection.StorageCapacityList)
		{
			if (!this.playerStorageCapacityCollection.HasPlayerStorage(c.Id))
			{
				this.playerStorageCapacityCollection.PlayerStorageCapacityList.Add(new PlayerStorageCapacity(c.Id, 1));
			}
		}
	}


	/// <summary>
	/// Reads the player's level for the definition's Id from the player capacity collection.
	/// </summary>
	private int GetStorageCapacityLevel(StorageCapacity sCapacity)
	{
		return this.playerStorageCapacityCollection.GetStorageCapacityLevel(sCapacity.Id);
	}

}
