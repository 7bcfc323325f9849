/*
 * Shows a cheat button only while cheats are active; a click opens the "CheatPopUp" pop-up.
 */
#region

using UnityEngine;

#endregion

public class CheatHelper : MonoBehaviour
{
	private void Awake()
	{
		gameObject.SetActive(GameManager.Instance.IsCheatActive);
	}

	// For UI EventDelegate
	private void CheatButtonClicked()
	{
		PopUpManager.Instance.CreatePopUp("CheatPopUp");
	}

	#region Messages

	private void Start()
	{
		EventDelegate.Add(GetComponent<UIButton>().onClick, CheatButtonClicked);
	}

	#endregion
}
