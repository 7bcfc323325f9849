/*
 * One entry in the unbought-items popup. Initialize binds it to a customizable item and shows that
 * item's thumbnail. The unequip button removes the entry, deselects the item, repositions the grid
 * and drops the item from the popup's candidates.
 */
using UnityEngine;
using FluxCore;

public class UnboughtItemUIControl : MonoBehaviour {

	[SerializeField]
	private UnboughtItemsPopUp connectedUnboughtItemsPopUp;
	[SerializeField]
	private UISprite itemSprite;

	CustomizableItem targetCustomizableItem;

	public UnboughtItemUIControl Initialize(CustomizableItem targetItem) {

		// Without a serialized popup, the nearest parent popup is used. If there is none, the
		// error is logged and null is returned instead of this.
		if (connectedUnboughtItemsPopUp == null) {
			if ((connectedUnboughtItemsPopUp = GetComponentInParent<UnboughtItemsPopUp>()) == null) {
				SingletonComponent<LogManager>.Instance.logError("Couldn't find UnboughtItemsPopUp to connect", LogPriority.Normal, null, null, null);
				return null;
			}
		}

		targetCustomizableItem = targetItem;

		ManagerBase<AtlasManager>.Instance.SetSprite(itemSprite, targetCustomizableItem.ItemInfo.Thumbnail);

		return this;
	}

	public void UnequipButtonClicked()
	{
		// Detaching first takes the entry out of the grid at once; Destroy only takes effect at
		// the end of the frame, after the Reposition below.
		transform.parent = null;
		GameObject.Destroy(gameObject);

		ManagerBase<WardrobeManager>.Instance.DeselectCustomizableItem(targetCustomizableItem, false);
		connectedUnboughtItemsPopUp.unboughtItemsGrid.Reposition();

		connectedUnboughtItemsPopUp.RemoveCandidateUnboughtItem(targetCustomizableItem);

		SingletonComponent<LogManager>.Instance.logAction(2205020, targetCustomizableItem.ItemInfo.Id, null, null, 0, string.Empty, LogPriority.Low);

	}
}
