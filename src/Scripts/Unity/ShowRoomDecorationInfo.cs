/*
 * Turns a spawned decoration into a read-only exhibit. On Start it looks up the decoration's
 * details, refreshes its shadow, and removes the editing controller and the interactive component.
 * A touch that begins on it opens an information bubble for five seconds, showing the item name
 * and its localized display name. A touch that ends or is cancelled removes the object from the
 * touch manager's active objects.
 */
using UnityEngine;
using com.calnero.localization;

public class ShowRoomDecorationInfo : TouchReceiver {
	
	private Decoration decorItemInfo;

	private void Start() {
		DecorationItemController diController = gameObject.GetComponent<DecorationItemController>();
		// This lookup has to come before the controller is destroyed below, because decorationId
		// is read from that controller.
		decorItemInfo = ManagerBase<StorageManager>.Instance.decorItemCollection.GetDecorationDetailsById(diController.decorationId);
		diController.shadow.UpdateShadow();
		DestroyImmediate(diController);
		DestroyImmediate(gameObject.GetComponent<InteractiveDecorationItem>());
		
		Init();
	}
	
	/// <summary>
	/// Casts a ray from the main camera through the touch point and tests it against this object's
	/// collider only, up to 100 units away.
	/// </summary>
	public bool IsTouchedOverDecoration(Touch touch) {
		bool result = false;
		RaycastHit raycastHit;
		Ray ray = Camera.main.ScreenPointToRay(touch.position);
		if (gameObject.GetComponent<Collider>().Raycast(ray, out raycastHit, 100.0f)) {
			result = true;
		}
		return result;
	}
	
	public void TouchBegin() {
		GameObject informationBubble = NGUITools.AddChild(Util.FindAnchor(UIAnchor.Side.Top).gameObject, Resources.Load<GameObject>("Prefabs/Menu/InformationBubble"));
		OneLineInfoBubble informationBubbleScript = informationBubble.GetComponent<OneLineInfoBubble>();
		informationBubbleScript.SetTextTo("[EC3C00]ItemName : [000000]" + decorItemInfo.ItemInfo.Name + 
			"\n[EC3C00]DisplayName : [000000]" + LocalizationManager.Instance.GetLocalizedString(decorItemInfo.ItemInfo.Name));
		informationBubbleScript.PointTo(Vector3.zero, OneLineInfoBubble.InfoBubbleDirection.Down);
		informationBubbleScript.SetDuration(5.0f);
	}
	
	public override void TouchDetected(Touch touch) {
		if (touch.phase == TouchPhase.Began) {
			TouchBegin();
		} else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
			TouchMoved();
		} else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
			TouchEnd();	
			ManagerBase<TouchManager>.Instance.RemoveActiveGameObject(gameObject);
		}
	}
	
	public void TouchEnd() {
	}
	
	public void TouchMoved() {
	}
}
