/*
 * Opens the sell-quantity popup for the item on the related card. The PreProcess callback wires
 * the popup's getters and sell action as lambdas that read relatedInfoCard each time they run. The
 * maximum is therefore the player's quantity at that moment, and the unit price comes from the
 * item's CalculateSellPrice. Selling goes through the collectible manager with the chosen
 * quantity.
 */
using UnityEngine;

public class CollectionInfoCardSellButton : MonoBehaviour {
    public CollectionInfoCardController relatedInfoCard;

    public void OnButtonClick() {
        ManagerBase<PopUpManager>.Instance.CreatePopUp("SellQuantityPopUp", new PopUpMeta {
            PreProcess = popUpObj => {
                                 var popUpController = popUpObj.GetComponent<SellQuantityController>();
                                 popUpController.getMaxQuantity =
                                     () =>
                                     ManagerBase<CollectibleItemManager>.Instance.GetPlayerItemQuantity(relatedInfoCard
                                                                                                            .cItemInfo);
                                 popUpController.getUnitPrice =
                                     () => relatedInfoCard.cItemInfo.ItemInfo.CalculateSellPrice().Amount;
                                 popUpController.sell =
                                     quantity =>
                                     ManagerBase<CollectibleItemManager>.Instance.SellItem(relatedInfoCard.cItemInfo,
                                                                                           quantity, 2108040);
                                 // The popup shows the card's own thumbnail sprite.
                                 popUpController.SetImageTo(relatedInfoCard.cardImage);
                             }
        }, "Collectible");
    }

    // Use this for initialization
    private void Start() {
        if (relatedInfoCard == null) {
            Debug.LogError("Related Info Card is missing");
            return;
        }
    }
}
