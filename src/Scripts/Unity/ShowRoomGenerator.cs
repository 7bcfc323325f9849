/*
 * Builds a show room that lines up, left to right, every decoration in storage or only those whose
 * name contains the scene's FilterValue parameter. Items are created one at a time, with
 * filteredDecorList acting as a queue. Each creation callback removes the head of the list and
 * starts the next item, and a failure is logged and skipped. Each new item is placed to the right
 * of the previous one and, after a delay, gets a ShowRoomDecorationInfo for touch info.
 * RescaleRoom sizes the room background separately.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FluxCore;

public class ShowRoomGenerator : MonoBehaviour {	
	private readonly List<GameObject> itemList = new List<GameObject>();
	private List<Decoration> filteredDecorList;
	
	/// <summary>
	/// On failure, the recursive call drops the failing head and tries the next entry, so one bad
	/// decoration does not stop the row. After a success, the next item is started from the
	/// creation callback instead.
	/// </summary>
	private void AddNewDecoration() {
		if (filteredDecorList != null && filteredDecorList.Count > 0) {
			try {
				PlaceDecorationItem();
			} catch (System.Exception ex) {			
				Decoration _dec = filteredDecorList[0];
				SingletonComponent<LogManager>.Instance.logError(_dec.ItemInfo.Name + " cannot created\n" + ex, LogPriority.Critical);
				filteredDecorList.RemoveAt(0);
				AddNewDecoration();
			}
		}
	}
	
	/// <summary>
	/// After one second, refreshes the shadow when the component is a DecorationItemController,
	/// then destroys the component. A null component is ignored.
	/// </summary>
	private IEnumerator DestroyComponent(Component comp) {
		if (comp != null) {
			yield return new WaitForSeconds(1.0f);
			if (comp.GetType() == typeof(DecorationItemController)) {
				(comp as DecorationItemController).shadow.UpdateShadow();
			}
			Destroy(comp);
		}
	}
	
	private void DetachCharacter() {
		ManagerBase<CharacterManager>.Instance.DetachCharacterFromParent();
	}
	
	private List<Decoration> FilterDecorations() {
		DecorationCollection decors = ManagerBase<StorageManager>.Instance.decorItemCollection;
		
		string filter = ManagerBase<GameManager>.Instance.GetSceneParameter<string>("FilterValue");
		if (filter != null) {
			// string.Contains is a case-sensitive substring test, so the filter "Lamp" does not
			// match "lamp_red".
			filteredDecorList = decors.DecorationList.FindAll((Decoration d) => d.ItemInfo.Name.Contains(filter));
		} else {
			// Copied, so removing queued entries leaves the storage collection unchanged.
			filteredDecorList = new List<Decoration>(decors.DecorationList);
		}
		
		return filteredDecorList;
	}
	
	private void PlaceDecorationItem() {
		Decoration targetDecor = filteredDecorList[0];
		// Captured before creation, so the callback positions the new item against whichever item
		// was last when this call was made.
		GameObject lastItem = null;
		if (itemList.Count > 0) {
			lastItem = itemList[itemList.Count - 1];
		}
		GameObject currentItem = null;
		
		StartCoroutine(
			ManagerBase<StorageManager>.Instance.CreateDecoration(targetDecor, callback: delegate(GameObject decorGO) 
			{
				currentItem = decorGO;
				decorGO.GetComponent<DecorationItemController>().isFromDecorationMenu = true;
				decorGO.GetComponent<DecorationItemController>().shadow.UpdateShadow();
				decorGO.GetComponent<DecorationItemController>().isDIYComplete = true;
				itemList.Add(decorGO);
				// The head is removed only after its object exists, which keeps the queue in step
				// with itemList.
				filteredDecorList.RemoveAt(0);
				AddNewDecoration();
				StartCoroutine(RefreshItem(currentItem, lastItem));
			})
		);
	}
	
	private IEnumerator RefreshItem(GameObject currentItem, GameObject lastItem) {
		if (lastItem != null) {
			// The gap is 60% of each collider's width: a last item at x=2 with width 2 and a new
			// item of width 3 gives 2 + 1.2 + 1.8 = 5.
			currentItem.transform.position = new Vector3(lastItem.transform.position.x + lastItem.GetComponent<BoxCollider>().size.x * 0.6f + currentItem.GetComponent<BoxCollider>().size.x * 0.6f, lastItem.transform.position.y, lastItem.transform.position.z);
		} else {
			currentItem.transform.position = new Vector3(2, 0, 0);
		}
		currentItem.GetComponent<DecorationItemController>().SetInitialPosition();
		
		if (lastItem == null) {
			yield return new WaitForSeconds(0.1f);
		}
		
		yield return new WaitForSeconds(1.0f);
		currentItem.AddMissingComponent<ShowRoomDecorationInfo>();	
	}
	
	private IEnumerator RescaleRoom(float totalWidth = 0, float afterSeconds = 0) {
		yield return new WaitForSeconds(afterSeconds);
		RoomController roomController = ManagerBase<HouseManager>.Instance.activeRoomController;
		if (roomController != null) {
			// A totalWidth of 0 means the width is computed here: each item's collider width times
			// 1.2 is summed and then raised to at least 15.
			if (totalWidth == 0) {
				totalWidth = 0;
				foreach(GameObject item in itemList) {
					totalWidth += item.GetComponent<BoxCollider>().size.x * 1.2f;
				}
				totalWidth = Mathf.Clamp(totalWidth, 15.0f, int.MaxValue);
			}
			
			// For example, a totalWidth of 15.4 gives w = 15 + 1 + 2 = 18, and both backgrounds
			// are centred at x = 9.
			int w = Mathf.FloorToInt(totalWidth) + 1 + 2 ;
			BackgroundGenerator floorTile = roomController.RefreshBackgroundGenerator(TiledItemType.WallPaper, ManagerBase<StorageManager>.Instance.tiledItemCollection.TiledItemList.Find(t => t.Type == TiledItemType.WallPaper).ItemInfo.Id, w);
			BackgroundGenerator wallTile = roomController.RefreshBackgroundGenerator(TiledItemType.FloorTile, ManagerBase<StorageManager>.Instance.tiledItemCollection.TiledItemList.Find(t => t.Type == TiledItemType.FloorTile).ItemInfo.Id, w);
			wallTile.transform.SetPositionX(w / 2.0f);
			floorTile.transform.SetPositionX(w / 2.0f);
			
			// Once the queue is empty, the room controller is destroyed one second later.
			if (filteredDecorList.Count == 0) {
				StartCoroutine(DestroyComponent(roomController));
			}
		}
	}
	
	private void Start() {

		filteredDecorList = FilterDecorations();

		AddNewDecoration();
		// Start passes a fixed width of 1000, so the item-based width computation is skipped on
		// this call.
		StartCoroutine(RescaleRoom(1000, 1.0f));

		Invoke("DetachCharacter", 0.5f);
	}
}
