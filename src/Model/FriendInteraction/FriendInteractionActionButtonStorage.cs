/*
 * Keeps a pool of interaction buttons found under this object and hands them out or takes them
 * back. Awake fills the pool from all child buttons, inactive ones included, and hides each one.
 * Callers then take slices with GetActionButtons and return buttons with PutBackToStorage, which
 * puts them back under this object and hides them again.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendInteractionActionButtonStorage : MonoBehaviour
{
	#region Members

	private List<FriendInteractionActionButton> actionButtons;

	#endregion

	#region Properties

	public int ButtonQuantity
	{
		get
		{
			// Counts the buttons found by the last refresh, not only the ones currently parented
			// here.
			return actionButtons.Count;
		}
	}

	#endregion

	#region Public Methods

	public List<FriendInteractionActionButton> GetActionButtons(int startIndex, int quantity)
	{
		List<FriendInteractionActionButton> generatedList = new List<FriendInteractionActionButton>();
		// The range is clamped to the list end. With 5 buttons, start 3 and quantity 4 yields
		// indices 3 and 4; a start past the end yields an empty list.
		for (int i=startIndex,totalCount=actionButtons.Count;i<startIndex + quantity && i < totalCount;++i)
		{
			generatedList.Add(actionButtons[i]);
		}

		return generatedList;
	}

	public void PutBackToStorage(GameObject givenGO)
	{
		if (givenGO == null)
		{
			FluxCore.SingletonComponent<LogManager>.Instance.logError("givenGO cannot be null", FluxCore.LogPriority.Normal, null, null, null);
			return;
		}

		PutBackToStorage(givenGO.GetComponent<FriendInteractionActionButton>());
	}

	public void RefrestStorage()
	{
		// Passing true includes inactive children, so buttons hidden earlier are still collected
		// on a repeat refresh.
		actionButtons = new List<FriendInteractionActionButton>(gameObject.GetComponentsInChildren<FriendInteractionActionButton>(true));
		foreach(FriendInteractionActionButton button in actionButtons)
		{
			button.gameObject.SetActive(false);
		}
	}

	#endregion

	#region Nonpublic Methods

	void Awake()
	{
		RefrestStorage();
	}

	private void PutBackToStorage(FriendInteractionActionButton givenActionButton)
	{
		// Only buttons collected at the last refresh are accepted; a GameObject without the
		// component arrives here as null and is rejected the same way.
		if (!actionButtons.Contains(givenActionButton))
		{
			FluxCore.SingletonComponent<LogManager>.Instance.logError("Given Button is not a part of storage", FluxCore.LogPriority.Normal, null, null, null);
			return;
		}

		givenActionButton.transform.parent = transform;
		givenActionButton.gameObject.SetActive(false);
	}

	#endregion
}
