/*
 * Marks the colliders under this object, optionally only those on the named layer, as unwalkable
 * in the active A* graph. Each collider's object gets a GraphUpdateScene, reusing an existing one,
 * set to clear walkability. After one frame all of them are applied in list order.
 */
using UnityEngine;
using System.Collections;
using Pathfinding;
using System.Collections.Generic;

public class AStarGraphUpdate : MonoBehaviour {

	public string targetColliderLayer = string.Empty;

	IEnumerator Start () {
	
		// Inactive children are included.
		List<Collider> fetchedColliders = new List<Collider>(GetComponentsInChildren<Collider>(true));
		// An empty layer name keeps every collider found.
		if (targetColliderLayer != string.Empty) {
			fetchedColliders = fetchedColliders.FindAll (aCollider => LayerMask.LayerToName (aCollider.gameObject.layer) == targetColliderLayer);
		}

		List<GraphUpdateScene> graphUpdaterList = new List<GraphUpdateScene>();
		foreach (var collider in fetchedColliders) {
			GraphUpdateScene guScene = collider.gameObject.GetComponent<GraphUpdateScene>();
			if(guScene == null) {
				guScene = collider.gameObject.AddComponent<GraphUpdateScene>();
			}
			guScene.modifyWalkability = true;
			guScene.setWalkability = false;
			graphUpdaterList.Add(guScene);
		}

		// Applying waits a frame, so newly added components have run their own Start first.
		yield return null;

		while (graphUpdaterList.Count > 0) {
			graphUpdaterList[0].Apply(AstarPath.active);
			graphUpdaterList.RemoveAt(0);
		}

	}
}
