/*
 * Keeps the player's wardrobe of owned dresses, body parts and item sets, indexes every catalog
 * item by id and by name, and persists ownership and active selections to the "CharacterParts"
 * flux data. InitializeManager loads three XML collections asynchronously, waits for all three
 * callbacks, builds the lookups, restores the wardrobe through LoadFluxData and seeds defaults on
 * first install. Wardrobe changes are broadcast through four private events that subscribers join
 * with AddDelegate and that only NotifyDelegates raises. SaveFluxData rebuilds the stored owned-id
 * list from the wardrobe and the active-item map from the character's bought part controllers.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using FluxCore.DataGenerator;
using FluxCore;
using com.calnero.tracer;
using com.calnero.xml;

/// <summary>
/// Singleton manager reached through ManagerBase&lt;WardrobeManager&gt;.Instance; the lookups and
/// collections below stay empty or null until InitializeManager has run past its waits.
/// </summary>
public class WardrobeManager : ManagerBase<WardrobeManager> {
		
	#region Delegates
	
		private delegate void CustomizableItemBoughtEvent(CustomizableItem cItem);
		
		private delegate void CustomizableItemDeselectedEvent(CustomizableItem cItem, bool onlyRefresh);
		
		private delegate void CustomizableItemSelectedEvent(CustomizableItem cItem);
		
		private delegate void MultiColorItemSelectedEvent(CustomizableItem cItem, MultiColorDetail multiColor);
		
		/// <summary>
		/// These events are private, so outside code can attach handlers only through AddDelegate,
		/// and the events are raised only from NotifyDelegates.
		/// </summary>
		event CustomizableItemBoughtEvent CustomizableItemBought;
		
		event CustomizableItemDeselectedEvent CustomizableItemDeselected;
		
		event CustomizableItemSelectedEvent CustomizableItemSelected;
		
		event MultiColorItemSelectedEvent MultiColorItemSelected;
		
	#endregion

		public BodyPartCollection bodyPartCollection;
		
		public CustomizableItemSetCollection customizableItemSetCollection;
		
		/// <summary>
		/// Filled in InitializeManager from all three collections. If an id is already present,
		/// Dictionary.Add throws before the name is added, so that item is missing from both
		/// lookups.
		/// </summary>
		public Dictionary<int, CustomizableItem> allItemDictById = new Dictionary<int, CustomizableItem>();
	
		public Dictionary<string, CustomizableItem> allItemDictByName = new Dictionary<string, CustomizableItem>();
	
		public DressCollection dressCollection;
	
		public Wardrobe wardrobe = new Wardrobe();
		
		/// <summary>
		/// Appended by InitializeRequiredBundles after the three collection bundles. Empty names
		/// and names already queued are skipped.
		/// </summary>
		readonly List<string> requiredBundleList = new List<string> {
			"model_evlevo_dress_body_base",
			"model_evlevo_dress_leg_base",
			"model_evlevo_dress_foot_base",
			"model_evlevo_bodypart_eye",
			"mat_evlevo_bodypart_eye_blue",
			"model_evlevo_bodypart_ear_base",
			"model_evlevo_bodypart_nose_base",
			"mat_evlevo_bodypart_skin_yellow"
		};

	#region Public Methods

		/// <summary>
		/// Always reports the item name to the active task. The general item type is then mapped to
		/// a task category: BodyPart stays BodyPart, while both Dress and CustomizableItemSet
		/// report as Dress. Any other type sends no second input.
		/// </summary>
		public void BuyCustomizableItemQuestInputs(CustomizableItem cItem) {
			if(cItem == null){
				LogManager.Instance.logError("cItem cannot be null", LogPriority.HIGH, "WardrobeManager", "BuyCustomizableItemQuestInputs");
				return;
			}
			TaskTraceService.Instance.DataInputForActiveTask(TaskTypes.BuyCustomizableItem,"WearableItem",cItem.ItemInfo.Name);
			
			CustomizableItemType classType = CustomizableItemType.None;
			
			if(cItem.ItemInfo.Type == GeneralItemType.BodyPart) {
				classType = CustomizableItemType.BodyPart;
			}
			else if(cItem.ItemInfo.Type == GeneralItemType.Dress
			   || cItem.ItemInfo.Type == GeneralItemType.CustomizableItemSet ) {
				classType = CustomizableItemType.Dress;
			}
			if(classType != CustomizableItemType.None) {
				TaskTraceService.Instance.DataInputForActiveTask(TaskTypes.BuyCustomizableItemType,"CustomizableItemType",classType.GetTaskInput());
			}
		}
		
		/// <summary>
		/// Sums the price of every element in the wardrobe, owned or active alike, each converted
		/// to Kudos. For example, two elements whose prices convert to 50 and 120 Kudos give 170.
		/// Elements of an unlisted type, or with a null price, add nothing.
		/// </summary>
		public int CalculateWardrobeStylePoint(){
			int styleScore = 0;
			foreach(WardrobeElement element in wardrobe.ItemList){
				Currency price = null;
				switch(element.Type){
					case CustomizableItemType.BodyPart:
						price = element.BodyPart.ItemInfo.Price; 
						break;
					case CustomizableItemType.Dress:
						price = element.Dress.ItemInfo.Price;
						break;
					case CustomizableItemType.CustomizableItemSet:
						price = element.CustomSet.ItemInfo.Price;
						break;
				}
				if(price != null)
					styleScore += ManagerBase<InventoryManager>.Instance.ConvertCurrency(price, CurrencyTypes.Kudos).Amount;
			}		
			return styleScore;
		}
		
		/// <summary>
		/// True only when both items share the CustomizableItemType and also the subtype enum
		/// within it, such as two body parts of the same BodyPartType. Items of any type outside
		/// the three listed give false.
		/// </summary>
		public bool CheckItemSubCategories(CustomizableItem firstItem, CustomizableItem secondItem){
			if(firstItem == null || secondItem == null){
				LogManager.Instance.logError("firstItem and secondItem cannot be null", LogPriority.HIGH, "WardrobeManager", "CheckItemSubCategories");
				return false;
			}
			return firstItem.ItemType == secondItem.ItemType 
				&& (
				   (firstItem.ItemType == CustomizableItemType.BodyPart && (firstItem as BodyPart).Type == (secondItem as BodyPart).Type) 
				   ||   (firstItem.ItemType == CustomizableItemType.Dress && (firstItem as Dress).Type == (secondItem as Dress).Type)	
				   ||   (firstItem.ItemType == CustomizableItemType.CustomizableItemSet && (firstItem as CustomizableItemSet).Type == (secondItem as CustomizableItemSet).Type)
				   );			
		}			
		
		/// <summary>
		/// Raises the deselect event without saving; onlyRefresh is passed through to the
		/// subscribers unchanged.
		/// </summary>
		public void DeselectCustomizableItem(CustomizableItem cItem, bool onlyRefresh = false) {
			NotifyDelegates(WardrobeEventType.CustomizableItemDeselected, cItem, onlyRefresh: onlyRefresh, forceSave: false);
		}

		/// <summary>
		/// List.Find returns the first matching element, or null when nothing matches; the same
		/// holds for the two finders below.
		/// </summary>
		public WardrobeElement FindInWardrobeWithBodyPartName(string bpName)
		{
			return wardrobe.ItemList.Find(x => x.BodyPart.ItemInfo.Name == bpName);
		}

		public WardrobeElement FindInWardrobeWithDressName (string dressName)
		{
			return wardrobe.ItemList.Find(x => x.Dress.ItemInfo.Name == dressName);
		}

		public WardrobeElement FindInWardrobeWithId (int itemId)
		{
			return wardrobe.ItemList.Find(x => x.ItemId == itemId);
		}
		
		/// <summary>
		/// Returns null rather than an empty dictionary when the stored active map is missing or
		/// empty. Keys are parsed as item ids and values as ColorType names; a non-numeric key
		/// makes int.Parse throw a FormatException.
		/// </summary>
		public Dictionary<int, ColorType> GetCustomizableItemColorSelections(FluxCharacterPartsData fluxCharacterData) {
			
			Dictionary<int, ColorType> detailDict = null;
			if(fluxCharacterData.ActiveCustomizableItemDict != null && fluxCharacterData.ActiveCustomizableItemDict.Count > 0) {
				
				detailDict = new Dictionary<int, ColorType>();
				foreach(KeyValuePair<string, string> pair in fluxCharacterData.ActiveCustomizableItemDict) {
					detailDict.AddIfNotExists(int.Parse(pair.Key), Util.ParseEnum<ColorType>(pair.Value));
				}
			}
			return detailDict;
		}

		/// <summary>
		/// Takes ids from the active map's keys when the map has entries. Otherwise it falls back
		/// to the ActiveCustomizableItems list, which is passed on as is.
		/// </summary>
		public List<CustomizableItem> GetCustomizableItems(FluxCharacterPartsData fluxCharacterData) {
			
			List<int> itemIdList = new List<int>();
			if(fluxCharacterData.ActiveCustomizableItemDict == null || fluxCharacterData.ActiveCustomizableItemDict.Count == 0) {
				itemIdList = fluxCharacterData.ActiveCustomizableItems;
			}
			else {
				foreach(KeyValuePair<string, string> pair in fluxCharacterData.ActiveCustomizableItemDict) {
					itemIdList.Add(int.Parse(pair.Key));
				}
			}
			return GetCustomizableItems(itemIdList);
		}
		
		/// <summary>
		/// Keeps the order and length of the input, so an id that is not in the catalog yields a
		/// null entry in the result. A null id list gives an empty list.
		/// </summary>
		public List<CustomizableItem> GetCustomizableItems(List<int> itemIdList) {
			List<CustomizableItem> cItemList = new List<CustomizableItem>();
			if(itemIdList != null) {
				foreach(int itemId in itemIdList){
					cItemList.Add(GetCustomizableItem<CustomizableItem>(itemId));
				}
			}
			return cItemList;
		}

		/// <summary>
		/// Matches the default config whose SubType equals the item's subtype enum cast to int, for
		/// example a Dress of a given DressType against DefaultDresses. The lookup goes through the
		/// singleton instance. Returns null when no default exists or the type is none of the
		/// three.
		/// </summary>
		public CustomizableItemConfig GetDefaultCustomizableItemForType(CustomizableItem cItem){
			
			if(cItem == null){
				LogManager.Instance.logError("cItem cannot be null", LogPriority.HIGH, "WardrobeManager", "GetDefaultCustomizableItemForType");
				return null;
			}
			CustomizableItemConfig customizableItemConfig = null;
			
			if(cItem.ItemType == CustomizableItemType.BodyPart){
				customizableItemConfig = ManagerBase<WardrobeManager>.Instance.bodyPartCollection.DefaultBodyParts.Find(bp => bp.SubType == (int)(cItem as BodyPart).Type );
			}
			else if(cItem.ItemType == CustomizableItemType.Dress){
				customizableItemConfig = ManagerBase<WardrobeManager>.Instance.dressCollection.DefaultDresses.Find(d => d.SubType == (int)(cItem as Dress).Type );
			}
			else if(cItem.ItemType == CustomizableItemType.CustomizableItemSet){
				customizableItemConfig = ManagerBase<WardrobeManager>.Instance.customizableItemSetCollection.DefaultCustomSets.Find(cs => cs.SubType == (int)(cItem as CustomizableItemSet).Type );
			}
			return customizableItemConfig;
		}
		
		/// <summary>
		/// Order is dresses, then body parts, then sets. Requires all three collections to be
		/// loaded, because a null collection makes the member access throw.
		/// </summary>
		public List<CustomizableItemConfig> GetDefaultItems(){
			List<CustomizableItemConfig> defaultItemList = new List<CustomizableItemConfig>();
			defaultItemList.AddRange(dressCollection.DefaultDresses);
			defaultItemList.AddRange(bodyPartCollection.DefaultBodyParts);
			defaultItemList.AddRange(customizableItemSetCollection.DefaultCustomSets);
			return defaultItemList;
		}

		/// <summary>
		/// Replaces the stored active map with every default config that exists in the catalog,
		/// each with ColorType.None. Each item is added to the wardrobe as bought and then
		/// activated. Configs whose id is not in the catalog are skipped. Nothing is saved here,
		/// because AddWardrobeElement is called with forceSave left false.
		/// </summary>
		public void LoadDefaults(bool deactivatePrev = false){
			List<CustomizableItemConfig> defaultItemList = GetDefaultItems();
			
			FluxCharacterPartsData characterPartsData = SingletonComponent<DataManager>.Instance.GetFluxData<FluxCharacterPartsData>("CharacterParts");
			if(characterPartsData != null){
				characterPartsData.ActiveCustomizableItemDict.Clear();
				foreach(CustomizableItemConfig itemConfig in defaultItemList){
					CustomizableItem cItem = GetCustomizableItem<CustomizableItem>(itemConfig.ItemId);
					if(cItem != null){
						characterPartsData.ActiveCustomizableItemDict.Add(itemConfig.ItemId.ToString(), ColorType.None.ToString());
						AddWardrobeElement(cItem, 10290);
						wardrobe.ActivateWardrobeElement(cItem, deactivatePrev);
					}
				}
			}
		}
		
		/// <summary>
		/// Rebuilds the in-memory wardrobe from stored data, so the wardrobe is cleared first and
		/// nothing is merged. Owned ids are added inactive, then ids from the active map are
		/// activated. Ids missing from the catalog are dropped with a warning. If an active item
		/// was dropped, the catalog's default items are handed to FixDeletedActiveItems. Any drop
		/// triggers SaveFluxData directly, which skips the IsReady gate in Save, so the stored data
		/// loses the dropped ids during initialization.
		/// </summary>
		public void LoadFluxData(){
			FluxCharacterPartsData characterPartsData = SingletonComponent<DataManager>.Instance.GetFluxData<FluxCharacterPartsData>("CharacterParts");
			if(characterPartsData != null){
				wardrobe.ItemList.Clear();
				
				bool deletedItemFlag = false;
				bool deletedActiveItemFlag = false;
				CustomizableItem cItem;
				// As SaveFluxData writes it, this list holds every owned item, active or not, so
				// looping over it restores full ownership.
				foreach(int itemId in characterPartsData.DeactiveCustomizableItems) {
					cItem = GetCustomizableItem<CustomizableItem>(itemId);
					if(cItem == null){
						LogManager.Instance.logWarning(FluxUtils.stringArrayToString(new string[]{"Deleting customizable item. Not found in active item list id : " + itemId}), LogPriority.LOW, "WardrobeManager", "LoadFluxData");
						deletedItemFlag = true;
						continue;
					}
					wardrobe.AddWardrobeElement(cItem, false);
				}
				
				// Activate items
				foreach(KeyValuePair<string, string> pair in characterPartsData.ActiveCustomizableItemDict) {
					// A non-numeric key here throws a FormatException and stops the load.
					int activeItemId = int.Parse(pair.Key);
					cItem = GetCustomizableItem<CustomizableItem>(activeItemId);
					if(cItem == null){
						LogManager.Instance.logWarning(FluxUtils.stringArrayToString(new string[]{"Deleting active customizable item. Not found in active item list id : " + activeItemId}), LogPriority.LOW, "WardrobeManager", "LoadFluxData");
						deletedActiveItemFlag = true;
						continue;
					}
					wardrobe.ActivateWardrobeElement(cItem);
				}
				
				SingletonComponent<LogManager>.Instance.log("FluxData is loaded", LogPriority.HIGH, "WardrobeManager", "LoadFluxData");
				
				// Fix active items with default items if an active item is removed
				if(deletedActiveItemFlag){
					List<CustomizableItem> defaultItemList = new List<CustomizableItem>(); 
					List<CustomizableItemConfig> defaultItemConfigList = GetDefaultItems();
					foreach(CustomizableItemConfig itemConfig in defaultItemConfigList){
						cItem = GetCustomizableItem<CustomizableItem>(itemConfig.ItemId);
						if(cItem != null){
							defaultItemList.Add(cItem);
						}
					}
					wardrobe.FixDeletedActiveItems(defaultItemList);
				}
				
				// If there is a deleted item, update json
				if(deletedItemFlag || deletedActiveItemFlag){
					SaveFluxData();	
				}
			}
		}

		/// <summary>
		/// Writes only when sendToServerImmediately is set. The owned-id list is rebuilt from every
		/// wardrobe element on each save, then the data is pushed with SyncFluxData.
		/// </summary>
		public void SaveFluxData() {
			if( sendToServerImmediately ){
				FluxCharacterPartsData fluxCharacterData = SingletonComponent<DataManager>.Instance.GetFluxData<FluxCharacterPartsData>("CharacterParts");
				if(fluxCharacterData != null) {
					
					// Update deactivated wardrobe element list in every save. Item active status can be changed during game.
					fluxCharacterData.DeactiveCustomizableItems.Clear();
					foreach(WardrobeElement we in wardrobe.ItemList){
						int itemId = we.CustomizableItem.ItemInfo.Id;
						fluxCharacterData.DeactiveCustomizableItems.Add(itemId);
					}
					
					// When CharacterManager is not active and ready, the previously stored active
					// map is kept unchanged rather than cleared.
					if(CharacterManager.IsManagerActiveAndReady()){
						fluxCharacterData.ActiveCustomizableItemDict.Clear();
						List<CharacterPartController> partControllerCharList = ManagerBase<CharacterManager>.Instance.GetActivePartControllerList();
						foreach(CharacterPartController partController in partControllerCharList) {
							// Only bought parts count as active. A part with no selected colour is
							// stored as ColorType.None.
							if( partController.state == CharacterPartState.Bought ) {
								ColorType selectedColor = partController.charPart.selectedColor == null ? ColorType.None : partController.charPart.selectedColor.Type;
								// When several controllers share an item id, the first one's
								// colour is kept.
								if(!fluxCharacterData.ActiveCustomizableItemDict.ContainsKey(partController.charPart.itemBase.ItemInfo.Id.ToString())){
									fluxCharacterData.ActiveCustomizableItemDict.Add(
										partController.charPart.itemBase.ItemInfo.Id.ToString(),
										selectedColor.ToString()
									);
								}
							}
						}
					}
					SingletonComponent<DataManager>.Instance.SyncFluxData("CharacterParts", fluxCharacterData);
					
					
					SingletonComponent<LogManager>.Instance.log("FluxData Saved", LogPriority.HIGH, "WardrobeManager", "SaveFluxData");
				}
			}
		}
		
		/// <summary>
		/// Raises the multi-colour selection event with the chosen detail, without saving.
		/// </summary>
		public void SelectCustomizableItem(CustomizableItem cItem, MultiColorDetail mDetail)
		{
			NotifyDelegates(WardrobeEventType.MultiColorItemSelected, cItem, mDetail, forceSave: false);
		}
		
		/// <summary>
		/// Raises the plain selection event without saving.
		/// </summary>
		public void SelectCustomizableItem(CustomizableItem cItem)
		{
			NotifyDelegates(WardrobeEventType.CustomizableItemSelected, cItem, forceSave: false);
		}
		
		/// <summary>
		/// Marks each wardrobe element active exactly when its item name matches a part name in
		/// partList or the skin part's name; every other element is deactivated. The save only
		/// writes once the manager is ready.
		/// </summary>
		public void SyncCharacter(CharacterConfig charConfig)
		{
			if(charConfig == null){
				LogManager.Instance.logError("charConfig cannot be null", LogPriority.HIGH, "WardrobeManager", "SyncCharacter");
				return;
			}
			foreach(var we in wardrobe.ItemList){
				var isSelected =charConfig.partList.Find (c => c.PartName == we.CustomizableItem.ItemInfo.Name)!= null || charConfig.skinCharPart.PartName == we.CustomizableItem.ItemInfo.Name;
				we.Activate(isSelected);
			}
			
			Save();
		}

		/// <summary>
		/// cItem must not be null. It is dereferenced straight away, which throws a
		/// NullReferenceException. Sends the item name and its type key to the active tasks and
		/// records a wear trace.
		/// </summary>
		public void WearQuestInputs(CustomizableItem cItem) {
			TaskTraceService.Instance.DataInputForActiveTask(TaskTypes.WearCustomizableItem, "WearableItem", cItem.ItemInfo.Name);		
			string key = cItem.GetTypeKey();
			TaskTraceService.Instance.DataInputForActiveTask(TaskTypes.WearableItemType,"WearableItemType",key);

			TraceService.Instance.Trace(TraceableActionTypes.ITEU_WEAR, "WearableItemType", key, "ItemName", cItem.ItemInfo.Name); 
		}

		/// <summary>
		/// Each event is checked for null before it is raised, because raising an event with no
		/// handlers would throw. A null item raises nothing, but it still saves when forceSave is
		/// set. Every caller in this class passes forceSave explicitly, so the default of true is
		/// not used here.
		/// </summary>
		private void NotifyDelegates(WardrobeEventType eventType, CustomizableItem cItem, MultiColorDetail multiColorDetail = null, bool onlyRefresh = false, bool forceSave = true)
		{
			if(cItem != null){
				switch(eventType) {
				case WardrobeEventType.CustomizableItemBought:
					if(CustomizableItemBought != null){
						CustomizableItemBought(cItem);
					}
					break;
				case WardrobeEventType.CustomizableItemSelected:
					if(CustomizableItemSelected != null) {
						CustomizableItemSelected(cItem);
					}
					break;
				case WardrobeEventType.CustomizableItemDeselected:
					if(CustomizableItemDeselected != null){
						CustomizableItemDeselected(cItem, onlyRefresh);
					}
					break;
				case WardrobeEventType.MultiColorItemSelected:
					if(MultiColorItemSelected != null){
						MultiColorItemSelected(cItem, multiColorDetail);
					}
					break;
				default:
					break;
				}
			}
			
			if( forceSave )
				Save();
		}

		/// <summary>
		/// On Unity's Start, this hands startup to the base class's Init.
		/// </summary>
		private void Start() {
			Init();
		}
		
#endregion

		#region Customizable Item Operations

		/// <summary>
		/// Resolves the id through the catalog. An unknown id resolves to null, so nothing is added
		/// and no bought event is raised.
		/// </summary>
		public void AddWardrobeElement ( int cItemId, int reasonId, int reasonItemId = 0, bool forceSave = false, bool activate = false ) {
			AddWardrobeElement( GetCustomizableItem<CustomizableItem>( cItemId ), reasonId, reasonItemId, forceSave, activate );
		}	

		/// <summary>
		/// Adds the item as bought, with the reason ids, and raises the bought event. The event
		/// saves only when forceSave is true. Activation is a separate, optional step.
		/// </summary>
		public void AddWardrobeElement(CustomizableItem cItem, int reasonId, int reasonItemId = 0, bool forceSave = false, bool activate = false) {
			if(cItem != null){
				wardrobe.AddWardrobeElement( cItem, true, reasonId, reasonItemId);
				NotifyDelegates(WardrobeEventType.CustomizableItemBought, cItem, forceSave: forceSave); 
			}
			if(activate) {
				wardrobe.ActivateWardrobeElement(cItem);
			}
		}
		
		/// <summary>
		/// Returns null when the name is unknown; otherwise the stored item is passed through
		/// ConvertItem&lt;T&gt;.
		/// </summary>
		public T GetCustomizableItem<T>(string itemName) where T : CustomizableItem {
			return allItemDictByName.ContainsKey(itemName) ? allItemDictByName[itemName].ConvertItem<T>() : null;
		}

		/// <summary>
		/// Same as the name lookup, keyed by catalog id.
		/// </summary>
		public T GetCustomizableItem<T>(int itemId) where T : CustomizableItem {
			return allItemDictById.ContainsKey(itemId) ? allItemDictById[itemId].ConvertItem<T>() : null;
		}
		
		public List<WardrobeElement> GetPlayerBodyParts () {
			return GetWardrobeElements(CustomizableItemType.BodyPart);
		}
		
		public List<WardrobeElement> GetPlayerDresses() {
			return GetWardrobeElements(CustomizableItemType.Dress);
		}
		
		/// <summary>
		/// Matches the required level exactly, not up to it. Level 5 returns only the menu-visible
		/// body parts that require level 5.
		/// </summary>
		public List<BodyPart> GetUnlockedBodyPartsForLevelLimit(int level) {
			return bodyPartCollection.BodyPartList.FindAll(bp => bp.ItemInfo.ShowInMenu && bp.ItemInfo.GetRequiredLevel() == level);
		}
		
		/// <summary>
		/// Same exact-level rule as for body parts, applied to menu-visible dresses.
		/// </summary>
		public List<Dress> GetUnlockedDressedForLevelLimit(int level) {
			return dressCollection.DressList.FindAll(d => d.ItemInfo.ShowInMenu && d.ItemInfo.GetRequiredLevel() == level);
		}

		public bool IsItemExist(int itemId) {
			return GetCustomizableItem<CustomizableItem>(itemId) != null;
		}
		
		/// <summary>
		/// Both the type and the id must match, because the same id is only looked up within one
		/// item type here.
		/// </summary>
		WardrobeElement GetWardrobeElement(CustomizableItemType itemType, int itemId) {
			return wardrobe.ItemList.Find ( we => we.Type == itemType && we.ItemId == itemId );
		}

		List<WardrobeElement> GetWardrobeElements (CustomizableItemType itemType) {
			return wardrobe.ItemList.FindAll ( we => we.Type == itemType );
		}
		
		public  bool DoesPlayerHaveBodyPart(int bodyPartId) {
			return DoesPlayerHaveBodyPart(GetCustomizableItem<BodyPart>(bodyPartId));
		}
		
		public  bool DoesPlayerHaveBodyPart(BodyPart bodyPart) {
			return DoesPlayerHaveCustomizableItem(bodyPart);
		}
		
		/// <summary>
		/// A null item is treated as not owned.
		/// </summary>
		public bool DoesPlayerHaveCustomizableItem(CustomizableItem cItem){
			return cItem != null ? wardrobe.DoPlayerHaveItem(cItem.ItemType, cItem.ItemInfo.Id) : false;
		}
		
		/// <summary>
		/// A null or empty name is treated as not owned, without a catalog lookup.
		/// </summary>
		public bool DoesPlayerHaveCustomizableItem(string cItemName){
			return !string.IsNullOrEmpty(cItemName) ? wardrobe.DoPlayerHaveItem(GetCustomizableItem<CustomizableItem>(cItemName)) : false;
		}

		public  bool DoesPlayerHaveDress(int dressId) {
			return DoesPlayerHaveDress(GetCustomizableItem<Dress>(dressId));
		}
		
		public bool DoesPlayerHaveDress(Dress dress) {
			return DoesPlayerHaveCustomizableItem(dress);
		}

		public bool DoesPlayerHaveWardrobeElement(CustomizableItemType itemType, int cItemId){
			return wardrobe.DoPlayerHaveItem(itemType, cItemId);
		}
		
		/// <summary>
		/// &amp;&amp; binds tighter than ||, so each branch checks only the default list for its
		/// own type. For example, Dress with an id in DefaultDresses gives true, but an id found
		/// only in DefaultBodyParts gives false for Dress.
		/// </summary>
		public bool IsDefaultCustomizableItem(CustomizableItemType itemType, int itemId) {
			bool isDefault = false;			
			if(itemType == CustomizableItemType.BodyPart && bodyPartCollection.DefaultBodyParts.Find(x => x.ItemId == itemId) != null
			   || ( itemType == CustomizableItemType.Dress && dressCollection.DefaultDresses.Find(x => x.ItemId == itemId) != null
			      || itemType == CustomizableItemType.CustomizableItemSet && customizableItemSetCollection.DefaultCustomSets.Find(x => x.ItemId == itemId) != null)
			   ) {
				isDefault = true;
			}
			return isDefault;
		}
		
		public bool IsDefaultCustomizableItem(CustomizableItem cItem){
			return cItem != null ? IsDefaultCustomizableItem(cItem.ItemType, cItem.ItemInfo.Id) : false;
		}

		/// <summary>
		/// Keeps only active body-part elements, then maps each to its BodyPart.
		/// </summary>
		public List<BodyPart> GetCurrentActiveBodyParts() {
			return GetCurrentActiveCustomizableItems(CustomizableItemType.BodyPart).ConvertAll(bp => bp.BodyPart);
		}
		
		/// <summary>
		/// Returns the active items of every type, in wardrobe order.
		/// </summary>
		public List<CustomizableItem> GetCurrentActiveCustomizableItems(){
			List<WardrobeElement> activeWardrobeElements = wardrobe.ItemList.FindAll( w => w.IsActive);
			if(activeWardrobeElements == null){
				LogManager.Instance.logError("ActiveItemList is null", LogPriority.HIGH, "WardrobeManager", "GetCurrentActiveCustomizableItems");
				return null;
			}
			return activeWardrobeElements.ConvertAll(bp => bp.CustomizableItem);
		}
		
		public List<CustomizableItemSet> GetCurrentActiveCustomSets() {
			return GetCurrentActiveCustomizableItems(CustomizableItemType.CustomizableItemSet).ConvertAll(cs => cs.CustomSet);
		}

		public List<Dress> GetCurrentActiveDresses() {
			return GetCurrentActiveCustomizableItems(CustomizableItemType.Dress).ConvertAll(bp => bp.Dress);
		}

		/// <summary>
		/// Filters wardrobe elements by both type and active flag; the typed getters above map this
		/// result to their item class.
		/// </summary>
		List<WardrobeElement> GetCurrentActiveCustomizableItems(CustomizableItemType itemType) {
			List<WardrobeElement> activeWardrobeElements = wardrobe.ItemList.FindAll( w => w.Type == itemType && w.IsActive);
			if(activeWardrobeElements == null){
				LogManager.Instance.logError("ActiveItemList is null", LogPriority.HIGH, "WardrobeManager", "GetCurrentActiveCustomizableItems");
			}
			return activeWardrobeElements;
		}

		#endregion Customizable Item Oparations
		
		#region Initialization Methods	
		/// <summary>
		/// Each of the three asynchronous loads increments initializedBundleCounter in its
		/// callback. The coroutine waits for all three, then for GameManager activation, then
		/// indexes the items. After waiting for DataManager it restores and, on first install,
		/// seeds the wardrobe. SetManagerReady runs last, so Save calls before it do nothing.
		/// </summary>
		public override IEnumerator InitializeManager() {
			
			SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<DressCollection>("Dresses", loadedDressesCollection => {
				dressCollection = loadedDressesCollection;
				++initializedBundleCounter;
			}, false, XmlSourceType.Local);
			
			SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<BodyPartCollection>("BodyParts", loadedBodyParts => {
				bodyPartCollection = loadedBodyParts;
				++initializedBundleCounter;
			}, false, XmlSourceType.Local);
			
			SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<CustomizableItemSetCollection>("CustomSets", loadedCustomSets => {
				customizableItemSetCollection = loadedCustomSets;
				++initializedBundleCounter;
			}, false, XmlSourceType.Local);

			// Progress depends on all three callbacks running. The count is compared for equality
			// with 3, so the counter must start at zero.
			yield return new WaitUntil( () => initializedBundleCounter == 3 );

			yield return ManagerBase<GameManager>.WaitForActivation();

			// If any loaded collection is null, no items are indexed, and every catalog lookup
			// returns null for the rest of the session.
			if(dressCollection != null && bodyPartCollection != null && customizableItemSetCollection != null) {
				foreach(Dress dress in dressCollection.DressList) {
					// Dictionary.Add throws on a duplicate key. If the id is new but the name is
					// taken, the item stays reachable by id only.
					try{
						allItemDictById.Add(dress.ItemInfo.Id, dress);
						allItemDictByName.Add(dress.ItemInfo.Name, dress);
					}
					catch{
						LogManager.Instance.logError(FluxUtils.stringArrayToString(new string[]{"DressCollection has same key :", dress.ItemInfo.Name}), LogPriority.HIGH, "WardrobeManager", "InitializeManager");
					}
				}
				
				foreach(BodyPart bodyPart in bodyPartCollection.BodyPartList) {
					try{
						allItemDictById.Add(bodyPart.ItemInfo.Id, bodyPart);
						allItemDictByName.Add(bodyPart.ItemInfo.Name, bodyPart);
					}
					catch(Exception){
						LogManager.Instance.logError(FluxUtils.stringArrayToString(new string[]{"BodyPartCollection has same key :", bodyPart.ItemInfo.Name}), LogPriority.HIGH, "WardrobeManager", "InitializeManager");
					}
				}
				
				foreach(CustomizableItemSet customSet in customizableItemSetCollection.CustomizableItemSetList) {
					try{
						allItemDictById.Add(customSet.ItemInfo.Id, customSet);
						allItemDictByName.Add(customSet.ItemInfo.Name, customSet);
					}
					catch(Exception){
						LogManager.Instance.logError(FluxUtils.stringArrayToString(new string[]{"CustomSetCollection has same key :", customSet.ItemInfo.Name}), LogPriority.HIGH, "WardrobeManager", "InitializeManager");
					}
				}
			}			
			
			yield return DataManager.WaitForActivation();
			LoadFluxData();
			
			// Defaults are applied on top of whatever LoadFluxData restored, and the stored active
			// map is replaced with them.
			if(GameManager.Instance.IsFirstInstall()){
				LoadDefaults();
			}
			SetManagerReady();
			
			// The count logged here includes inactive owned elements.
			SingletonComponent<LogManager>.Instance.log(FluxUtils.stringArrayToString(new string[]{wardrobe.ItemList.Count.ToString(), " Wardrobe Element Loaded"}), LogPriority.HIGH, "WardrobeManager", "InitializeManager");
		}
		
		/// <summary>
		/// The three collection bundles are queued first, ahead of the model and material bundles.
		/// </summary>
		public override void InitializeRequiredBundles() {
			prioritizedBundles.Add("Dresses");
			prioritizedBundles.Add("BodyParts");
			prioritizedBundles.Add("CustomSets");
			foreach (string bundleName in requiredBundleList) {
				if(!string.IsNullOrEmpty(bundleName) && !prioritizedBundles.Contains(bundleName)) {
					prioritizedBundles.Add(bundleName);
				}
			}
		}

		public override void Save() {
			// Writes are skipped until initialization completes, and also when wardrobe.CheckXml()
			// returns false.
			if (!IsReady()) return;
			if(wardrobe != null && wardrobe.CheckXml()){
				SaveFluxData();
			}
		}

		protected override void OnApplicationPause(bool pauseStatus)
		{
			// Nothing to do
		}
		
		protected override void OnApplicationQuit()
		{
			// Nothing to do
		}
		
		#endregion Initialization Methods
		
		#region Delegate Operations
		
		/// <summary>
		/// A null list is logged and ignored. Each type is subscribed separately, so subscribing
		/// twice for the same type adds the handler twice and it runs twice per event.
		/// </summary>
		public void AddDelegate(ISubscriber subscriber, List<WardrobeEventType> eventIdList){
			if(eventIdList == null){
				LogManager.Instance.logError("eventIdList cannot be null", LogPriority.HIGH, "WardrobeManager", "AddDelegate");
				return;
			}
			foreach(WardrobeEventType eventType in eventIdList){
				AddDelegate( subscriber, eventType );
			}
		}
		
		/// <summary>
		/// The subscriber must implement ICustomizableItemSubscriber for the first three event
		/// types and IMultiColorSubscriber for multi-colour selection; otherwise the as cast yields
		/// null. A null subscriber is ignored.
		/// </summary>
		public void AddDelegate(ISubscriber subscriber, WardrobeEventType eventType) {
			if(subscriber != null){
				switch(eventType){
				case WardrobeEventType.CustomizableItemBought:
					CustomizableItemBought += (subscriber as ICustomizableItemSubscriber).CustomizableItemBought;
					break;
				case WardrobeEventType.CustomizableItemSelected:
					CustomizableItemSelected += (subscriber as ICustomizableItemSubscriber).CustomizableItemSelected;
					break;
				case WardrobeEventType.CustomizableItemDeselected:
					CustomizableItemDeselected += (subscriber as ICustomizableItemSubscriber).CustomizableItemDeselected;
					break;
				case WardrobeEventType.MultiColorItemSelected:
					MultiColorItemSelected += (subscriber as IMultiColorSubscriber).MultiColorItemSelected;
					break;
				default:
					break;
				}
			}
		}
		
		/// <summary>
		/// Mirrors the list form of AddDelegate, removing each listed type in turn.
		/// </summary>
		public void RemoveDelegate(ICustomizableItemSubscriber subscriber, List<WardrobeEventType> eventIdList){
			if(eventIdList == null){
				LogManager.Instance.logError("eventIdList cannot be null", LogPriority.HIGH, "WardrobeManager", "RemoveDelegate");
				return;
			}
			foreach(WardrobeEventType eventType in eventIdList){
				RemoveDelegate( subscriber, eventType );
			}
		}

		/// <summary>
		/// Removing a handler that was never attached leaves the event unchanged.
		/// </summary>
		public void RemoveDelegate(ISubscriber subscriber, WardrobeEventType eventType) {
			if(subscriber != null){
				switch(eventType){
				case WardrobeEventType.CustomizableItemBought:
					CustomizableItemBought -= (subscriber as ICustomizableItemSubscriber).CustomizableItemBought;
					break;
				case WardrobeEventType.CustomizableItemSelected:
					CustomizableItemSelected -= (subscriber as ICustomizableItemSubscriber).CustomizableItemSelected;
					break;
				case WardrobeEventType.CustomizableItemDeselected:
					CustomizableItemDeselected -= (subscriber as ICustomizableItemSubscriber).CustomizableItemDeselected;
					break;
				case WardrobeEventType.MultiColorItemSelected:
					MultiColorItemSelected -= (subscriber as IMultiColorSubscriber).MultiColorItemSelected;
					break;
				default:
					break;
				}
			}
		}

		#endregion Delegate Operations

		#region Character Creation Random Methods
		
		/// <summary>
		/// Returns at most one body part per BodyPartType. A type that has a default is always
		/// filled. Any other type is filled when Random.Range(0, 2) returns 0, since the upper
		/// bound is exclusive and the result is 0 or 1, so about half the time. Candidates must be
		/// menu-visible and, unless includeAllItems is set, flagged for avatar creation. A null
		/// pick adds nothing.
		/// </summary>
		public List<BodyPart> GetRandomBodyPartList(bool includeAllItems = false) {
			List<BodyPart> randomBodyPartList = new List<BodyPart>();
			
			foreach ( BodyPartType bpType in Enum.GetValues(typeof(BodyPartType))) {
				if( bodyPartCollection.DefaultBodyParts.Find(bp => bp.SubType == (int)bpType) != null || UnityEngine.Random.Range ( 0, 2 ) == 0 ) {
					var unlockedBodyParts = bodyPartCollection.BodyPartList.FindAll(bp => bp.Type == bpType && bp.ItemInfo.ShowInMenu && (includeAllItems || bp.ShowInAvatarCreation));
					BodyPart bp = unlockedBodyParts.GetRandomElement();
					if(bp != null){         
						randomBodyPartList.Add(bp);
					}
				}
			}
			return randomBodyPartList;
		}
		
		/// <summary>
		/// Leg and Body types are never picked. Every other DressType follows the same rule as body
		/// parts: always filled when a default exists, otherwise filled on a coin flip. There is no
		/// avatar-creation filter.
		/// </summary>
		public List<Dress> GetRandomDressList() {
			List<Dress> randomDressList = new List<Dress>();
			foreach ( DressType dType in Enum.GetValues(typeof(DressType)) ) {
				if(dType == DressType.Leg || dType == DressType.Body){
					continue;
				}
				if( dressCollection.DefaultDresses.Find(dc => dc.SubType == (int)dType) != null 
				   || UnityEngine.Random.Range ( 0, 2 ) == 0 ) {
					var unlockedDresses = dressCollection.DressList.FindAll( d => d.Type == dType && d.ItemInfo.ShowInMenu);
					Dress dress = unlockedDresses.GetRandomElement();
					if(dress != null){
						randomDressList.Add(dress);
					}
				}
			}
			return randomDressList;
		}
		
		/// <summary>
		/// Picks one set from those visible in the menu.
		/// </summary>
		public CustomizableItemSet GetRandomSet() {
			var unlockedSets = customizableItemSetCollection.CustomizableItemSetList.FindAll( cs => cs.ItemInfo.ShowInMenu);
			return unlockedSets.GetRandomElement();
		}
		
		#endregion Character Creation Random Methods
}
