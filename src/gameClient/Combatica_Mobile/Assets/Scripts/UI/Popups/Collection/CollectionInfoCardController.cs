/*
 * Drives one item card in the collection: its name, thumbnail, quantity labels, background style,
 * ribbons, price, and craft and use buttons. The filler sets cItemInfo, isUsable, isEffectNeed and
 * quantity, then calls ResetInformation, which styles the card and ends in RefreshState.
 * RefreshState recomputes the price visibility, the craft/use state and the label color from
 * quantity. Item changes from the collectible manager update quantity and rerun RefreshState, and
 * can recycle the card when its type is shown only while owned. Clicks log an action and then
 * either focus crafting or use the item.
 */
using com.calnero.xml;
using FluxCore;
using UnityEngine;

public class CollectionInfoCardController : BaseUI, ICollectionSubscriber, IPoolable {
    /// <summary>
    /// Background sprites: the default one for non-usable items, the "need" one for usable items
    /// whose use action takes parameters, and the "energy" one for other usable items.
    /// </summary>
    private static SpritePath defaultForeground = new SpritePath("SlicedUI", "9Slice/decoration_item_bg");
    private static SpritePath energyForeground  = new SpritePath("SlicedUI", "9Slice/OfferPurpleBg");
    private static SpritePath needForeground    = new SpritePath("SlicedUI", "9Slice/OfferGreenBg");
    public GameObject cardEffect;
    public UISprite cardForeground;
    public UISprite cardImage;
    public UILabel cardLabel;
    public GameObject cardPrice;
    public GameObject cardRibbonEnergy;
    public GameObject cardRibbonNeed;
    public CollectibleItem cItemInfo;
    public ConditionalButtonUI CondinalButtons;
    public UIButton CraftButton;
    public bool isUsable;
    public bool isEffectNeed;
    public UILabel itemQuantity;
    public int quantity;

    public CollectionInfoCardStorageLabel storageLabelController;
    public CollectionInfoCardStorageLabel storageLabelControllerUsable;
    public UIButton UseButton;

    /// <summary>
    /// Returns -1 when no item or item info is set, so comparisons with real ids fail instead of
    /// throwing.
    /// </summary>
    public int ItemId {
        get {
            if (cItemInfo != null && cItemInfo.ItemInfo != null) {
                return cItemInfo.ItemInfo.Id;
            }

            return -1;
        }
    }

    public void ChangeCardImageTo(SpritePath path) {
        if (cardImage == null) {
            Debug.LogWarning("Can't change Card Image if it is null");
            return;
        }

        ManagerBase<AtlasManager>.Instance.SetSprite(cardImage, path);
    }

    public void ChangeCardLabelTo(string newLabel) {
        if (cardLabel == null) {
            Debug.LogWarning("Can't change Card Label if it is null");
            return;
        }

        cardLabel.GetComponent<LocalizedLabelUI>().SetLocalizationTextKey(newLabel);
    }

    public void ChangeCardQuantityTo(string newLabel) {
        if (itemQuantity == null) {
            Debug.LogWarning("Can't change Card Quantity if it is null");
            return;
        }

        itemQuantity.text = newLabel;
    }

    public void openInfoBubble() {
        // If the current bubble hangs under this card's label, its countdown is restarted and no
        // second bubble is made.
        if (InformationBubbleController.activeBubble != null && InformationBubbleController.activeBubble.transform.parent == cardLabel.transform) {
            InformationBubbleController.activeBubble.durationLeft = InformationBubbleController.DefaultDurationLeft;
            return;
        }

        // The bubble is parented to the card image. When its Start runs, it closes any other
        // active bubble.
        var bubbleSuccess  = NGUITools.AddChild(cardImage.gameObject, Resources.Load<GameObject>("Prefabs/PopUpParts/CollectionPopUp/Information Bubble Root"));
        var successBg      = bubbleSuccess.GetComponent<InformationBubbleController>().backgroundSprite;
        bubbleSuccess.GetComponent<InformationBubbleController>().SetInformationLabel(cItemInfo.Description);

        var guiCam = GameObject.FindGameObjectWithTag("GUICamera").GetComponent<Camera>();
        var factor = 1;
        // card is on the right hand side of the screen so we actually pull information bubble to the left
        if (guiCam.WorldToScreenPoint(transform.position).x > guiCam.pixelWidth / 2) {
            factor *= -1;
        }

        // Width and height are integers, so the division truncates. A 200x100 background on the
        // left half of the screen gives (50, -50); on the right half it gives (-50, -50).
        bubbleSuccess.transform.localPosition = new Vector3(successBg.width / 4 * factor, -successBg.height / 2);
        if (factor > 0) {
            bubbleSuccess.GetComponent<InformationBubbleController>().PutBubbleArrowTo(0.25f); // put bubble arrow to the left end
        }
        else {
            bubbleSuccess.GetComponent<InformationBubbleController>().PutBubbleArrowTo(0.75f); // put bubble arrow to the right end
        }

        // The bubble closes on touches outside this collider, so the collider must be set here.
        bubbleSuccess.GetComponent<InformationBubbleController>().relatedBoxCollider = gameObject.GetComponentInChildren<BoxCollider>();
    }

    private void ChangeState(State uiState) {
        storageLabelController.gameObject.SetActive(uiState != State.NotUsable);
        // Enum values are passed as their int order: NotUsable 0, Craft 1, Use 2.
        CondinalButtons.ChangeState((int)uiState);
    }

    private void CraftClicked() {
        SingletonComponent<LogManager>.Instance.logAction(2404010, cItemInfo.ItemInfo.Id);
        GetComponentInParent<CollectionPopUpBoosterFocusControl>().FocusCraftButton(cItemInfo.ItemInfo.Id);
    }

    private void RefreshState() {
        ResetPriceLabelState();
        // Example: a usable card with quantity 0 goes to Craft with its tweens off, and with
        // quantity 3 it goes to Use with its tweens on. Non-usable cards keep their state and only
        // get the label color.
        var haveItem = quantity > 0;
        if (isUsable) {
            ChangeState(haveItem ? State.Use : State.Craft);
            cardEffect.GetComponentsInChildren<UITweener>().ForEach(tween => tween.enabled = haveItem);
        }

        // Owned items get the first color and unowned items get the second.
        cardLabel.color = ColorHelper.HexStrToColor(quantity > 0 ? "581F1F" : "BA1A1A");
    }

    private void ResetPriceLabelState() {
        if (cItemInfo == null) {
            Debug.LogError("Item is not set");
            return;
        }

        if (cardPrice == null) return; // There can be non buyable items

        // The price stays visible unless the player owns some and the type is buyable. For
        // example, owning 2 of a non-buyable type still shows the price.
        if (quantity > 0 && ManagerBase<CollectibleItemManager>.Instance.GetItemType(cItemInfo.Type).Buyable) {
            cardPrice.SetActive(false);
        }
        else {
            cardPrice.SetActive(true);
        }
    }

    private void Start() {
        Init();
        // Start runs once per object, so a pooled card that is reused later keeps these handlers
        // without adding them twice.
        EventDelegate.Add(CraftButton.onClick, CraftClicked);
        EventDelegate.Add(UseButton.onClick, UseClicked);
    }

    private void UseClicked() {
        // The active popup is closed before the item is used.
        ManagerBase<PopUpManager>.Instance.CloseActivePopUp();
        ManagerBase<CollectibleItemManager>.Instance.UseItem(cItemInfo, false, 2403030, cItemInfo.ItemInfo.Id);
        SingletonComponent<LogManager>.Instance.logAction(2403030, cItemInfo.ItemInfo.Id);
    }

    #region ICollectionSubscriber implementation

    public void CancelSubscription() {
        if (ManagerBase<CollectibleItemManager>.IsManagerActive()) {
            ManagerBase<CollectibleItemManager>.Instance.RemoveDelegate(this);
        }
    }

    public void OnPlayerItemChange(int itemId, int oldValue, int newValue) {
        if (cItemInfo.ItemInfo.Id == itemId) {
            if (
                ManagerBase<CollectibleItemManager>.Instance.GetItemType(cItemInfo.Type)
                    .ShowOnlyIfPlayerHave && newValue == 0) {
                gameObject.GetComponentInParent<UITable>().repositionNow = true;
                ObjectPool.Recycle(gameObject);
            }

            quantity = newValue;
            RefreshState();
        }
    }

    public void OnPlayerTypeStorageChange(int typeId, int oldLevel, int newLevel) { }

    public void Subscribe() {
        ManagerBase<CollectibleItemManager>.Instance.AddDelegate(this);
    }

    #endregion

    #region IPoolable implementation

    public void PrepareForPool() {
        // Releases the atlases of both the thumbnail and the background sprites that were set
        // through AtlasManager.
        ManagerBase<AtlasManager>.Instance.ReleaseAtlas(new Component[] { cardImage, cardForeground });
    }

    #endregion

    /// <summary>
    /// Must run after cItemInfo, quantity, isUsable and isEffectNeed are set. Both storage labels
    /// get the same quantity, but each prints the manager's stored count.
    /// </summary>
    public void ResetInformation() {
        storageLabelController.SetStorageLabelTo(quantity);
        storageLabelControllerUsable.SetStorageLabelTo(quantity);

        if (isUsable) {
            ManagerBase<AtlasManager>.Instance.SetSprite(cardForeground, isEffectNeed ? needForeground : energyForeground);
            cardRibbonNeed.GetComponentInChildren<LocalizedLabelUI>().SetLocalizationTextKey(cItemInfo.ShortDescription);
            cardRibbonEnergy.GetComponentInChildren<LocalizedLabelUI>().SetLocalizationTextKey(cItemInfo.ShortDescription);

            // Exactly one ribbon shows on usable cards: need when the use action takes parameters,
            // energy otherwise. Both carry the same short description.
            cardRibbonNeed.SetActive(isEffectNeed);
            cardRibbonEnergy.SetActive(!isEffectNeed);
        }
        else {
            ManagerBase<AtlasManager>.Instance.SetSprite(cardForeground, defaultForeground);
        }

        // cardEffect is shown only on usable cards, and RefreshState then turns its tweens on only
        // when the item is owned.
        cardEffect.SetActive(isUsable);

        RefreshState();
    }

    public enum State {
        NotUsable,
        Craft,
        Use
    }
}
