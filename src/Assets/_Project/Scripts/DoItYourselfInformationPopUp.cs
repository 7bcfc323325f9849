/*
 * Shows the do-it-yourself bubble for one decoration. It lists a card for each required
 * collectible, joined by plus signs, then an equal sign and a card for the finished decoration.
 * Init reads the decoration controller from the popup data, pins the bubble next to it, scrolls
 * the camera, builds and initialises the cards, and mirrors the layout when the decoration is on
 * the right. The finish buttons on the cards call back into CompleteDIY. CompleteDIY locks input,
 * marks the decoration finished, hands off to a DIYCompletionSequence object and closes the popup.
 */
using System.Collections.Generic;
using com.calnero.sounds;
using com.calnero.tracer;
using FluxCore;
using UnityEngine;

public class DoItYourselfInformationPopUp : PopUpBase
{
    /// <summary>
    /// Carries the decoration controller that Init needs. Init closes the popup if the data is
    /// missing or has the wrong type.
    /// </summary>
    public class PopUpData : PopUpDataBase
    {
        public DecorationItemController DecorController;
    }

    public UIButton closeButton;

    public GameObject bubbleArrow;
    public UISprite bubbleBackground;
    public DecorationItemController decorationItemController;

    public GameObject equalImage;
    public LocalizedLabelUI infoLabel;
    public bool isFlipped;
    public GameObject itemCard;
    public GameObject itemScaleRoot;
    public GameObject mainScaleRoot;
    public GameObject plusImage;
    private Decoration decorationDetails;

    /// <summary>
    /// Layout constants in local UI units: borderX is the margin at each end, itemSpacingX is the
    /// gap around a plus or equal image, and startLocalY is the row height for the cards.
    /// </summary>
    private readonly float borderX = 41f;
    private readonly float itemSpacingX = 10f;
    private readonly float startLocalY = 60f;

    /// <summary>
    /// Recomputes the gem price at click time, so it matches the figure shown on the produced-item
    /// card as long as storage has not changed.
    /// </summary>
    public void CompleteViaGemsButtonClicked()
    {
        int cost = ManagerBase<StorageManager>.Instance.GetDiyCashBuyoutCompletePrice(decorationDetails);

        // Only when the gem check passes are gems deducted and the build completed, each with the
        // same reason id and the decoration id.
        if (ManagerBase<InventoryManager>.Instance.CheckCurrency(CurrencyTypes.Gem, cost, true))
        {
            ManagerBase<InventoryManager>.Instance.DecreaseInventoryItem(CurrencyTypes.Gem, cost, 2104120, decorationItemController.decorationId);
            CompleteDIY(2104120, decorationItemController.decorationId);

            SingletonComponent<LogManager>.Instance.logAction(2104120, decorationItemController.decorationId);
        }
    }

    /// <summary>
    /// Nothing here checks the requirements again. This button's root is only activated by the card
    /// when storage already holds them.
    /// </summary>
    public void CompleteViaRequirmentsButtonClicked()
    {
        CompleteDIY(2104110, decorationItemController.decorationId);
        SingletonComponent<LogManager>.Instance.logAction(2104110, decorationItemController.decorationId);
    }

    /// <summary>
    /// Lays the cards out left to right from x = borderX and widens the bubble to fit. For example,
    /// with 2 cards 100 wide and an equal image 30 wide, the first card goes at 91 and the equal
    /// image at 166. The second card goes at 241, and the width ends at 332. Halves use integer
    /// division.
    /// </summary>
    public List<GameObject> CreateItemCards(int quantity)
    {
        int itemCardWidth = itemCard.GetComponent<UISprite>().width;

        float currentWidth = borderX;
        float neededWidth = borderX * 2;

        List<GameObject> returnList = new List<GameObject>();

        for (; quantity > 0; quantity--)
        {
            currentWidth += itemCardWidth / 2;
            neededWidth += itemCardWidth / 2;

            GameObject cardGameObject = NGUITools.AddChild(itemScaleRoot, itemCard);
            cardGameObject.transform.localPosition = new Vector3(currentWidth, startLocalY);

            returnList.Add(cardGameObject);

            currentWidth += itemCardWidth / 2;
            neededWidth += itemCardWidth / 2;

            // A symbol follows every card except the last one. When two cards remain it is the
            // equal image, so the equal sign always sits in front of the final card.
            if (quantity > 1)
            {
                GameObject plusOrEqual = quantity == 2 ? equalImage : plusImage;


                int imageWidth = plusOrEqual.GetComponent<UISprite>().width;

                currentWidth += itemSpacingX + (imageWidth / 2);
                neededWidth += itemSpacingX + (imageWidth / 2);

                GameObject cardEqualOrPlus = NGUITools.AddChild(itemScaleRoot, plusOrEqual);
                cardEqualOrPlus.transform.localPosition = new Vector3(currentWidth, startLocalY);

                currentWidth += (imageWidth / 2) + itemSpacingX;
                neededWidth += (imageWidth / 2) + itemSpacingX;
            }

            DIYItemCardController itemCardController = cardGameObject.GetComponent<DIYItemCardController>();

            // Every card gets all three handlers. The card controller shows the two complete roots
            // only on the produced-item card.
            EventDelegate.Add(itemCardController.completeViaRequirmentRoot.GetComponent<UIButton>().onClick, CompleteViaRequirmentsButtonClicked);
            EventDelegate.Add(itemCardController.completeViaGemRoot.GetComponent<UIButton>().onClick, CompleteViaGemsButtonClicked);
            EventDelegate.Add(itemCardController.requestFromFriendRoot.GetComponent<UIButton>().onClick, () => RequestFromFriendsButtonClicked(itemCardController.RelatedItemId));
        }

        // neededWidth started at two borders, so the bubble gets a border after the last element
        // as well.
        bubbleBackground.width = (int)neededWidth;

        return returnList;
    }

    public void RequestFromFriendsButtonClicked(int itemId)
    {
        Debug.LogError("Requesting " + itemId + " from friends");
    }

    /// <summary>
    /// Turns off the popup panel and every collider in the popup and on the decoration, so nothing
    /// can be pressed while the completion sequence runs.
    /// </summary>
    private void CompleteDIY(int reasonId, int reasonItemId)
    {
        GetComponent<UIPanel>().enabled = false;
        foreach (var item in GetComponentsInChildren<Collider>())
        {
            item.enabled = false;
        }
        foreach (var item in decorationItemController.GetComponentsInChildren<Collider>())
        {
            item.enabled = false;
        }

        decorationItemController.isTrialDecoration = false;

        decorationItemController.isDIYComplete = true;

        // The sequence is a new standalone scene object, so it goes on running after this popup
        // closes. It receives the decoration and the reason ids.
        DIYCompletionSequence finisher = new GameObject("DIY Completion Sequence").AddComponent<DIYCompletionSequence>();
        finisher.targetDIYDecoration = decorationItemController;
        finisher.ReasonId = reasonId;
        finisher.ReasonItemId = reasonItemId;

        SingletonComponent<TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.BuildingCompletionTask, new[] {"BuildableDecoration", decorationItemController.decorationDetails.ItemInfo.Name});
        SingletonComponent<SoundManager>.Instance.PlaySound("sfx_diy_complete", false);

        if (decorationItemController.decorationDetails.IsSkillItem())
        {
            // generatedId must hold a valid integer string, otherwise int.Parse throws before the
            // popup closes.
            ManagerBase<SkillManager>.Instance.AddActiveSkillItem(decorationItemController.decorationDetails.ItemInfo.Id, int.Parse(decorationItemController.generatedId));
        }

        ClosePopUpAnimation();
    }

    /// <summary>
    /// Init stops early in three cases. Missing data closes the popup. A null controller only logs.
    /// A non-DIY decoration stops after the camera has moved but before any cards are built.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        EventDelegate.Add(closeButton.onClick, ClosePopUpAnimation);

        PopUpData data = popUpData as PopUpData;

        if (data == null)
        {
            SingletonComponent<LogManager>.Instance.logError("Popup data must be defined", LogPriority.Error, "DoItYourselfInformationPopUp", "Init");
            ClosePopUpAnimation();
            return;
        }

        if (data.DecorController == null)
        {
            SingletonComponent<LogManager>.Instance.logError("decorationItemController cannot be null", LogPriority.Error, "DoItYourselfInformationPopUp", "Initialize");
            return;
        }

        decorationItemController = data.DecorController;
        decorationDetails = data.DecorController.decorationDetails;

        // Move camera to decoration
        CameraScrollController.ScreenPosition position =
            (Camera.main.WorldToViewportPoint(decorationItemController.transform.position).x < 0.5f) ?
            CameraScrollController.ScreenPosition.Left :
            CameraScrollController.ScreenPosition.Right;

        CameraScrollController cam = Camera.main.GetComponent<CameraScrollController>();

        UIFollowTarget follow = GetComponent<UIFollowTarget>();
        follow.target = decorationItemController.transform;

        // The follow offset depends on which half of the main camera viewport the decoration is
        // in. The right side also marks the bubble as flipped for the mirroring below.
        if (position == CameraScrollController.ScreenPosition.Left)
        {
            follow.followOffset = new Vector2(-0.15f, 0.2f);
        }
        else if (position == CameraScrollController.ScreenPosition.Right)
        {
            follow.followOffset = new Vector2(0.05f, 0.2f);
            isFlipped = true;
        }

        follow.repositionSelfToTarget();
        follow.enabled = true;

        cam.TweenToPosition(decorationItemController.transform.position, position);

        if (!decorationDetails.IsDoItYourselfItem)
        {
            SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new[] {decorationDetails.ItemInfo.Name, " is not a DIY item"}), LogPriority.Error, "DoItYourselfInformationPopUp", "Start");
            return;
        }

        /* Init UI */
        List<GameObject> cardObjects = CreateItemCards(decorationDetails.DoItYourselfRequirementCollectibleItemIds.Count + 1);

        // One card is created per requirement plus one more, so the card list index matches the
        // requirement index and the final card is the produced decoration.
        for (int i = 0; i < decorationDetails.DoItYourselfRequirementCollectibleItemIds.Count; i++)
        {
            cardObjects[i].GetComponent<DIYItemCardController>().Initialize(
                decorationDetails.DoItYourselfRequirementCollectibleItemIds[i].ItemId,
                DIYItemCardController.DiyItemType.CollectibleItem, true,
                decorationDetails.DoItYourselfRequirementCollectibleItemIds[i].Quantity);
        }

        // The final card takes the produced-item path with a quantity of 1, which shows the
        // requirement or gem completion button.
        DIYItemCardController endItemCard = cardObjects[cardObjects.Count - 1].GetComponent<DIYItemCardController>().
                                                Initialize(decorationDetails.ItemInfo.Id, DIYItemCardController.DiyItemType.Decoration, false, 1);

        infoLabel.SetLocalizationTextKey("ui.menu.diybubble.info", "decoration_name", decorationDetails.ItemInfo.Name);

        // The result card is raised above the requirement row, its card background is hidden and a
        // shine is shown behind it.
        Vector3 pos = endItemCard.transform.localPosition;
        pos.y = 92f;
        endItemCard.transform.localPosition = pos;

        endItemCard.GetComponent<UISprite>().enabled = false;
        endItemCard.shineBehindItem.SetActive(true);

        // Mirrors the layout for a decoration on the right. The root shifts left by the amount the
        // bubble is wider than 232, and the arrow x is reflected. For example, a width of 332 with
        // the arrow at 60 moves the root by 100 and the arrow to 272.
        if (isFlipped)
        {
            Vector3 rootPosition = mainScaleRoot.transform.localPosition;
            rootPosition.x -= bubbleBackground.width - 232;
            mainScaleRoot.transform.localPosition = rootPosition;
            Vector3 arrowPosition = bubbleArrow.transform.localPosition;
            arrowPosition.x = bubbleBackground.width - arrowPosition.x;
            bubbleArrow.transform.localPosition = arrowPosition;
        }

        // The arrow tracks the decoration separately from the bubble body.
        bubbleArrow.GetComponent<UIFollowTarget>().target = decorationItemController.transform;
    }
}
