using System.Collections.Generic;
using FluxCore;
using UnityEngine;

public sealed class TouchManager : ManagerBase<TouchManager> {
	public GameObject activeGameObject;
	public bool isActive;
	public bool isActiveOnScene;
	public GameObject lastActiveGameObject;

	private PlayMakerFSM playmakerFSM;

	private Touch currentTouch;
	private readonly List<GameObject> disabledReceivers = new List<GameObject>();

	private readonly RaycastHit[] hits = new RaycastHit[10];
	private readonly int MAX_TOUCH_COUNT_PER_SECOND = 5;

	private readonly Dictionary<int, GameObject> receiverDict = new Dictionary<int, GameObject>();

	private readonly List<int> removeList = new List<int>();

	private readonly float touchCheckPeriod = 2.0f;

	private int touchCounter;
	private bool touchOverGUI;

	public TouchManager()
	{
		activeGameObject = null;
		lastActiveGameObject = null;
		isActive = false;
		isActiveOnScene = false;
		touchOverGUI = false;
	}

	public PlayMakerFSM PlaymakerFsm {
		get {
			if (playmakerFSM == null) {
				playmakerFSM = gameObject.GetPlayMakerFsm();
			}
			return playmakerFSM;
		}
	}

	public override System.Collections.IEnumerator InitializeManager()
	{
		SetManagerReady();

		yield return null;
	}

	private void Start()
	{
		Init();

		gameObject.AddComponent<PlayMakerFSM>();
		FsmTemplate template = Resources.Load<FsmTemplate>("PMTemplates/TouchManagerFSMTemplate");
		PlaymakerFsm.SetFsmTemplate(template);
	}

	private void Update()
	{
		// Both the global flag and the scene flag must be set. If either is off, all touch
		// handling stops.
		if (!isActive || !isActiveOnScene) {
			// Return if touch is not active
			return;
		}

		// Check if there are any active touches
		if (InputHelper.TouchCount > 0) {
			// Set touch and GUI status
			touchOverGUI = UICamera.isOverUI;
			// Only the first touch is handled, and further fingers are ignored.
			currentTouch = InputHelper.GetTouches()[0];

			if (!touchOverGUI) {
				PlaymakerFsm.SendEvent("Touched");
			}
			else if (touchOverGUI && activeGameObject != null) {
				// Touches over the GUI reach the FSM only while an object is already active.
				PlaymakerFsm.SendEvent("TouchOverGUI");
			}
		}
	}

	public void AddTouchReceiver(GameObject go)
	{
		// Only objects carrying an ITouchSubscriber are kept, keyed by instance ID, and a repeated
		// add is ignored.
		if (go != null && go.GetComponent(typeof(ITouchSubscriber)) != null &&
			!receiverDict.ContainsKey(go.GetInstanceID()))
			receiverDict.Add(go.GetInstanceID(), go);
	}

	public void ClearTouchables()
	{
		receiverDict.Clear();
	}

	public void DisableTouchReceivers(List<TouchReceiverType> targetReceiverList, GameObject exceptionalGO = null)
	{
		if (targetReceiverList == null) {
			SingletonComponent<LogManager>.Instance.logError(
				"targetReceiverList cannot be null",
				LogPriority.Critical,
				GetType().ToString(),
				"DisableTouchReceivers");

			return;
		}

		foreach (TouchReceiverType receiverType in targetReceiverList) {
			EnableTouchReceivers(receiverType, false, exceptionalGO);
		}
	}

	public void EnableTouch(bool enable)
	{
		isActive = enable;
	}

	public void EnableTouchOnScene(bool enable)
	{
		isActiveOnScene = enable;
	}

	public void EnableTouchReceivers(List<TouchReceiverType> targetReceiverList, GameObject exceptionalGO = null)
	{
		if (targetReceiverList == null) {
			SingletonComponent<LogManager>.Instance.logError(
				"targetReceiverList cannot be null",
				LogPriority.Critical,
				GetType().ToString(),
				"EnableTouchReceivers");

			return;
		}

		foreach (TouchReceiverType receiverType in targetReceiverList) {
			EnableTouchReceivers(receiverType, true, exceptionalGO);
		}
	}

	public void FindReceiver()
	{
		// Get reference to currently selected decoration from UI (if any)
		GameObject selectedDecoration = FindCurrentSelectedDecoration();

		// A new target is picked only while none is active. On Began, any receiver may become
		// active.
		if (activeGameObject == null && currentTouch.phase == TouchPhase.Began) {
			// Look for game object that is the target of thie touch
			GameObject hittedGO = FindTouchedObject(currentTouch, selectedDecoration);

			// Ignore the currently DISABLED receivers so the TouchManager will wait until the user touches again.
			if (disabledReceivers.Contains(hittedGO)) {
				// Leaving activeGameObject null makes the next Began touch search again.
				return;
			}

			activeGameObject = hittedGO;

			// lastActiveGameObject changes here only when it is already set and a decoration other
			// than the selected one was hit.
			if (activeGameObject != null &&
				lastActiveGameObject != null &&
				selectedDecoration != null &&
				selectedDecoration != activeGameObject &&
				activeGameObject.CompareTag("Decoration")) {
				lastActiveGameObject = activeGameObject;
			}
		}
		else if (activeGameObject == null && currentTouch.phase == TouchPhase.Stationary) {
			activeGameObject = FindTouchedObject(currentTouch, selectedDecoration);

			// Only drops may become the active object while a touch is held.
			if (activeGameObject != null && (activeGameObject.tag != "Drop")) {
				activeGameObject = null;
			}
		}

		if (activeGameObject != null) {
			gameObject.GetPlayMakerFsm().SendEvent("TriggerReceiver");
		}
	}

	/**
	 * Clear the active game object if it is the given one and remember it as the last active game object.
	 */

	public void RemoveActiveGameObject(GameObject go)
	{
		if (activeGameObject == go) {
			lastActiveGameObject = activeGameObject;
			activeGameObject = null;
		}
	}

	public void RemoveTouchReceiver(GameObject go)
	{
		if (go != null && go.GetComponent(typeof(ITouchSubscriber)) != null) {
			receiverDict.Remove(go.GetInstanceID());
			// A removed receiver that was active is cleared and remembered as the last active
			// object.
			RemoveActiveGameObject(go);
		}

		// This runs on every call, even for null or non-subscriber objects, to drop entries whose
		// objects were destroyed.
		CheckReceiverDictionary();
	}

	public void TriggerReceiver()
	{
		if (activeGameObject != null) {
			(activeGameObject.GetComponent(typeof(ITouchSubscriber)) as ITouchSubscriber).TouchDetected(currentTouch);

			// Only finished touches are counted, so a tap counts once however many frames it
			// spanned.
			if (currentTouch.phase == TouchPhase.Ended || currentTouch.phase == TouchPhase.Canceled) {
				touchCounter++;
			}
		}

		PlaymakerFsm.SendEvent("FINISHED");
	}

	private void CheckReceiverDictionary()
	{
		removeList.Clear();
		foreach (KeyValuePair<int, GameObject> pair in receiverDict) {
			// Destroyed Unity objects compare equal to null while their entries remain in the
			// dictionary.
			if (pair.Value == null) {
				removeList.Add(pair.Key);
			}
		}

		// Removal happens in a second pass because changing a Dictionary while enumerating it
		// throws.
		foreach (int receiverID in removeList) {
			receiverDict.Remove(receiverID);
		}

		if (removeList.Count > 0) {
			SingletonComponent<LogManager>.Instance.logError(
				FluxUtils.stringArrayToString(new string[] {
					"CheckReceiverDictionary-->",
					removeList.Count.ToString(),
				}),
				LogPriority.Warning,
				GetType().ToString(),
				"CheckReceiverDictionary");
		}
	}

	private void EnableReceiver(GameObject receiver, bool enable)
	{
		if (enable) {
			// The list never holds duplicates, so one Remove fully re-enables a receiver.
			disabledReceivers.Remove(receiver);
		}
		else if (!disabledReceivers.Contains(receiver)) {
			disabledReceivers.Add(receiver);
		}
	}

	private void EnableTouchReceivers(TouchReceiverType receiverType, bool enable, GameObject exceptionalGO = null)
	{
		int exceptionalID = 0;
		if (exceptionalGO != null) {
			exceptionalID = exceptionalGO.GetInstanceID();
		}

		foreach (KeyValuePair<int, GameObject> pair in receiverDict) {
			if (pair.Key == exceptionalID) {
				continue;
			}

			// Character matches the Player tag and Decorations the Decoration tag. Other types
			// match nothing.
			if ((receiverType == TouchReceiverType.Character && pair.Value.CompareTag("Player")) ||
				(receiverType == TouchReceiverType.Decorations && pair.Value.CompareTag("Decoration"))) {
				EnableReceiver(pair.Value, enable);
			}
		}
	}

	/**
	 * Find current selected decoration's game object from DecorationUI
	 */

	private GameObject FindCurrentSelectedDecoration()
	{
		return DecorationUI.activeDecorationUI == null ? null : DecorationUI.activeDecorationUI.relatedDecorItem;
	}

	/**
	 * Find touchable game objects in the line of finger
	 */

	private GameObject FindTouchedObject(Touch touch, GameObject selectedDecoration)
	{
		GameObject targetGO = null;

		// At most ten hits fit the buffer, and any further hits are dropped.
		int hitCount = Physics.RaycastNonAlloc(Camera.main.ScreenPointToRay(touch.position), hits);

		if (hits != null && hitCount > 0) {
			// Start with no target game object
			RaycastHit targetGOHit = default(RaycastHit);

			for (int i = 0; i < hitCount; i++) {
				// Check rest of hits and find the best candidate for target
				RaycastHit rayHit = hits[i];

				// Optional: Ignore those colliders for the case of sliding ignoring
				if (rayHit.collider.tag == "Slot" || rayHit.collider.name == "FrontBound") {
					continue;
				}

				// Ignore those hits except the selected decoration
				if (selectedDecoration == rayHit.collider.gameObject) {
					// The selected decoration wins over every other hit.
					targetGOHit = rayHit;
					break;
				}

				// Update target game object if there is no target yet or new hit is closer to touch than the target game object
				if (targetGOHit.collider == null ||
					(!rayHit.collider.CompareTag("Floor") &&
						targetGOHit.collider.transform.position.z > rayHit.collider.transform.position.z) ||
					targetGOHit.collider.CompareTag("Floor")) {
					targetGOHit = rayHit;
				}
			}

			// Check if the target game object is in receiver dictionary
			if (targetGOHit.collider != null && receiverDict.ContainsKey(targetGOHit.collider.gameObject.GetInstanceID())) {
				targetGO = targetGOHit.collider.gameObject;
			}
			// OR Check if the target game object's parent object is in receiver dictionary
			else if (targetGOHit.collider != null && targetGOHit.collider.transform.parent != null &&
				receiverDict.ContainsKey(targetGOHit.collider.transform.parent.gameObject.GetInstanceID())) {
				targetGO = targetGOHit.collider.transform.parent.gameObject;
			}
		}

		return targetGO;
	}
}
