/*
 * Fills one booster entry of an offer pop-up with the item's name, description and icon, then
 * shows either a Use or a Buy-and-Use button depending on whether the player already holds the
 * item. SetBoosterInfo stores the item, offer type and parent pop-up, which the click handlers
 * read later. Both handlers log the action, close the active pop-up and then use the item;
 * Buy-and-Use buys one first.
 */
using FluxCore;
using UnityEngine;
using com.calnero.xml;

public class OfferBoosterUI : MonoBehaviour
{
    public UIButton BuyAndUseButton;
    public UISprite IconSprite;
    public LocalizedLabelUI NameLabel;
    public LocalizedLabelUI ShortDescriptionLabel;
    public UIButton UseButton;
    private CollectibleItem cItem;
    private BoosterOfferType offerType;
    private BoosterOfferPopUp parentPopUp;

    public void SetBoosterInfo(CollectibleItem collectibleItem, BoosterOfferType type, BoosterOfferPopUp parent)
    {
        // Stops before any field is set when the check on the item and parent fails; the offer
        // type is not checked.
        if (!Util.CheckMethodParameters("OfferBoosterUI", "SetBoosterInfo", new object[] { collectibleItem, parent }))
            return;

        cItem = collectibleItem;
        offerType = type;
        parentPopUp = parent;

        if (NameLabel != null)
            NameLabel.SetLocalizationTextKey(cItem.ItemInfo.Name); 
        if (ShortDescriptionLabel != null)
            ShortDescriptionLabel.SetLocalizationTextKey(cItem.ShortDescription);

        if (IconSprite != null)
            AtlasManager.Instance.SetSprite(IconSprite, cItem.ItemInfo.Thumbnail);

        // Missing buttons are created as new children so the SetActive and onClick calls below
        // always have a target.
        if (UseButton == null)
            UseButton = NGUITools.AddChild(gameObject).AddComponent<UIButton>();
        if (BuyAndUseButton == null)
            BuyAndUseButton = NGUITools.AddChild(gameObject).AddComponent<UIButton>();
        int playerItemQuantity = ManagerBase<CollectibleItemManager>.Instance.GetPlayerItemQuantity(cItem);
        if (playerItemQuantity > 0)
        {
            UseButton.gameObject.SetActive(true);
            BuyAndUseButton.gameObject.SetActive(false);
            EventDelegate.Add(UseButton.onClick, UseBoosterAction);
        }
        else
        {
            UseButton.gameObject.SetActive(false);
            BuyAndUseButton.gameObject.SetActive(true);
            // The price label is found by the child name "Amount"; without that child no price is
            // shown.
            if (BuyAndUseButton.transform.FindChild("Amount") != null)
                BuyAndUseButton.transform.FindChild("Amount").GetComponent<UILabel>().text = cItem.ItemInfo.Price.Amount.ToString();
            EventDelegate.Add(BuyAndUseButton.onClick, BuyAndUseAction);
        }
    }

    private void BuyAndUseAction()
    {
        // The same reason id goes to logging, buying and using, so all three records share one
        // reason.
        int reasonId = offerType == BoosterOfferType.Energy ? 401020 : 301030;
        LogManager.Instance.logAction(reasonId, cItem.ItemInfo.Id, parentPopUp.GetSourceExtra(), null, 0, string.Empty);
        ManagerBase<PopUpManager>.Instance.CloseActivePopUp();
        ManagerBase<CollectibleItemManager>.Instance.BuyItem(cItem, 1, reasonId, cItem.ItemInfo.Id);
        // Counted after the close, so with two pop-ups open one remains and the item is used
        // instantly.
        bool instant = ManagerBase<PopUpManager>.Instance.ActivePopUpCount > 0;
        ManagerBase<CollectibleItemManager>.Instance.UseItem(cItem, instant, reasonId, cItem.ItemInfo.Id);
    }

    private void UseBoosterAction()
    {
        int reasonId = offerType == BoosterOfferType.Energy ? 401010 : 301020;
        LogManager.Instance.logAction(reasonId, cItem.ItemInfo.Id, parentPopUp.GetSourceExtra());
        ManagerBase<PopUpManager>.Instance.CloseActivePopUp();
        bool instant = ManagerBase<PopUpManager>.Instance.ActivePopUpCount > 0;
        ManagerBase<CollectibleItemManager>.Instance.UseItem(cItem, instant, reasonId, cItem.ItemInfo.Id);
    }
}
