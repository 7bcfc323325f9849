/*
 * Creates a helper menu under the right anchor at Start and toggles its visibility on request. The
 * button itself starts inactive.
 */
#region

using UnityEngine;

#endregion

public class DecorationHelperMainButton : BaseUI
{
	public GameObject menuPrefab;

	private GameObject menuInstance;

	#region Methods

	public void ToggleMenu()
	{
		menuInstance.SetActive(!menuInstance.activeSelf);
	}

	#endregion

	#region Messages

	private void Awake()
	{
		// Start, and therefore menu creation, waits until other code activates this object.
		gameObject.SetActive(false);
	}

	private void LoadMenu()
	{
		if (menuPrefab == null)
		{
			menuPrefab = Resources.Load<GameObject>("Prefabs/Menu/TiledItemHelper/TiledItemHelperMenu");
		}
		menuInstance = NGUITools.AddChild(Util.FindAnchor(UIAnchor.Side.Right).gameObject, menuPrefab);
		// Toggles the new instance once, which hides it if the prefab is saved active.
		ToggleMenu();
	}

	private void Start()
	{
		LoadMenu();
	}

	#endregion
}
