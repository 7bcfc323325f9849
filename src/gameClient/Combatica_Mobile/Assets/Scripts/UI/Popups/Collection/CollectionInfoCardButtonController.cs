/*
 * Shows at most one of the use, buy or sell buttons for the item on the related card. It
 * re-evaluates when the player's quantity of that item changes. determineState hides all three
 * buttons, then shows the first that applies: use when the type is usable and the player owns
 * some, buy when the type is usable and buyable and the player owns none, or sell when the type is
 * sellable. For example, a usable, non-buyable, sellable item with quantity 0 shows sell. If no
 * case applies, nothing is shown.
 */
using FluxCore;
using UnityEngine;

public class CollectionInfoCardButtonController : BaseUI, ICollectionSubscriber
{
    public GameObject buyButton;
    public CollectionInfoCardController relatedInfoCard;
    public GameObject sellButton;
    public GameObject useButton;

    public void DeactivateAllButtons() {
        useButton.SetActive(false);
        buyButton.SetActive(false);
        sellButton.SetActive(false);
    }

    public void determineState() {
        if (relatedInfoCard.cItemInfo == null) {
            Debug.LogError("Related Info Card Item id is not set");
            return;
        }

        DeactivateAllButtons();
        var itemType = ManagerBase<CollectibleItemManager>.Instance.GetItemType(relatedInfoCard.cItemInfo.Type);
        if (itemType.Useable &&
            ManagerBase<CollectibleItemManager>.Instance.GetPlayerItemQuantity(relatedInfoCard.cItemInfo) > 0) {
            useButton.SetActive(true);
            return;
        }

        if (itemType.Useable &&
            ManagerBase<CollectibleItemManager>.Instance.GetPlayerItemQuantity(relatedInfoCard.cItemInfo) == 0 &&
            itemType.Buyable) {
            buyButton.SetActive(true);
            return;
        }

        if (itemType.Sellable) {
            sellButton.SetActive(true);
            return;
        }
    }

    private void Start() {
        Init();
        if (relatedInfoCard == null) {
            Debug.LogError("Related Info Card is missing");
        }

        determineState();
    }

    #region ICollectionSubscriber implementation

    public void CancelSubscription() {
        if (ManagerBase<CollectibleItemManager>.IsManagerActive()) {
            ManagerBase<CollectibleItemManager>.Instance.RemoveDelegate(this);
        }
    }

    public void OnPlayerItemChange(int itemId, int oldValue, int newValue) {
        // Changes to other items are ignored. This reads relatedInfoCard.cItemInfo, so the card
        // must already have its item set.
        if (itemId == relatedInfoCard.cItemInfo.ItemInfo.Id) {
            determineState();
        }
    }

    public void OnPlayerTypeStorageChange(int typeId, int oldLevel, int newLevel) { }

    public void Subscribe() {
        ManagerBase<CollectibleItemManager>.Instance.AddDelegate(this);
    }

    #endregion
}
