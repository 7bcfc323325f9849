/*
 * Adds the needs menu prefab as a top-anchored child on start and names it NeedsMenu.
 */
using UnityEngine;

public class AttachNeedMenuUI : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GameObject needsMenu = Extensions.AddChild(UIAnchor.Side.Top, "Prefabs/Menu/Need/NeedsMenu");
        needsMenu.name = "NeedsMenu";
	}
}
