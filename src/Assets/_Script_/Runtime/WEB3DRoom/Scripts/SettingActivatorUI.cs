/*
 * Shows or hides UI according to a boolean game setting, either by swapping two state objects or
 * by toggling its own GameObject, and then repositions any parent UIGrid.
 */
using UnityEngine;

public class SettingActivatorUI : MonoBehaviour
{
	public GameObject[] states;
	public string setting = string.Empty;

	private UIGrid parentGrid;
	private bool isActive;

	private void Awake()
	{
		isActive = GameManager.Instance.GetGameSettingBool (setting);
		Activate (isActive);
	}

	public void Activate(bool act)
	{
		// The setting takes priority: Activate(true) still hides when the setting is false.
		isActive = GameManager.Instance.GetGameSettingBool (setting) && act;

		// Index 0 shows the active state and index 1 the inactive state, so two entries are
		// needed.
		if (states.Length > 0)
		{
			states [0].SetActive (isActive);
			states [1].SetActive (!isActive);
		}
		else
		{
			gameObject.SetActive (isActive);
		}

		parentGrid = gameObject.GetComponentInParent<UIGrid> ();
		
		if (parentGrid != null) 
		{
			parentGrid.Reposition ();
		}
	}
}
