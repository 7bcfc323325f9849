/*
 * Builds one card in the do-it-yourself popup, showing either a required item or the decoration
 * being made. Initialize stores the item id and type, then loads the thumbnail and picks a layout.
 * The Quantity and RelatedItemInfo properties read live data from the collectible, house or
 * storage managers according to that type, so both depend on Initialize having run first.
 * Requirement cards show an owned/needed counter and can open an information bubble for
 * collectibles. The produced-item card shows either a complete-with-requirements button or a gem
 * price.
 */
using System;
using com.calnero.xml;
using FluxCore;
using UnityEngine;

/// <summary>
/// This script controls DIY item card to display required items on diy panel
/// you can use as Requirement card and also you can use this script as completing panel
/// </summary>
public class DIYItemCardController : MonoBehaviour
{
    public enum DiyItemType
    {
        None,
        CollectibleItem,
        Decoration,
    }

    public GameObject completeViaGemRoot;
    public GameObject completeViaRequirmentRoot;
    public UISprite itemImage;
    public GameObject itemQuantityRoot;
    public GameObject requestFromFriendRoot;
    public GameObject shineBehindItem;

    public int RelatedItemId { get; private set; }
    public DiyItemType ItemType { get; private set; }

    /// <summary>
    /// Reads the owned count fresh on every access: collectibles come from CollectibleItemManager
    /// and decorations from HouseManager. A None type, or any other value, logs an error and counts
    /// as 0.
    /// </summary>
    private int Quantity
    {
        get
        {
            if (ItemType == DiyItemType.None)
            {
                SingletonComponent<LogManager>.Instance.logError("None type doesn't have a quantity", LogPriority.Error, "DIYItemCardController", "quantity");
                return 0;
            }

            if (ItemType == DiyItemType.CollectibleItem)
                return ManagerBase<CollectibleItemManager>.Instance.GetPlayerItemQuantity(RelatedItemId);
            if (ItemType == DiyItemType.Decoration)
                return ManagerBase<HouseManager>.Instance.GetItemQuantity(RelatedItemId);

            SingletonComponent<LogManager>.Instance.logError("Unknwon type", LogPriority.Error, "DIYItemCardController", "quantity");
            return 0;
        }
    }

    /// <summary>
    /// Looks up the shared item info on each access, using CollectibleItemManager for collectibles
    /// and the storage decoration collection for decorations. It returns null when the lookup finds
    /// nothing, so callers must check before reading Thumbnail, Type or Id.
    /// </summary>
    private ItemInfo RelatedItemInfo
    {
        get
        {
            if (ItemType == DiyItemType.None)
            {
                SingletonComponent<LogManager>.Instance.logError("None type doesn't have an ItemInfo", LogPriority.Error, "DIYItemCardController", "relatedItemInfo");
                return null;
            }

            if (ItemType == DiyItemType.CollectibleItem)
            {
                var collectibleItem = ManagerBase<CollectibleItemManager>.Instance.GetItem(RelatedItemId);
                return collectibleItem == null ? null : collectibleItem.ItemInfo;
            }

            if (ItemType == DiyItemType.Decoration)
            {
                var decoration = ManagerBase<StorageManager>.Instance.decorItemCollection.GetDecorationDetailsById(RelatedItemId);
                return decoration == null ? null : decoration.ItemInfo;
            }

            SingletonComponent<LogManager>.Instance.logError("Unknwon type", LogPriority.Error, "DIYItemCardController", "relatedItemInfo");
            return null;
        }
    }

    /// <summary>
    /// Only decorations are handled. If storage already holds every DIY requirement, the
    /// complete-with-requirements root is shown. Otherwise the gem root is shown, with its label
    /// set to the buyout price from StorageManager. A collectible only logs an error and leaves
    /// both roots hidden.
    /// </summary>
    public void calculateStateAsProducedItem()
    {
        if (ItemType == DiyItemType.Decoration)
        {
            if (ManagerBase<StorageManager>.Instance.DoesContainDiyRequirements(ManagerBase<StorageManager>.Instance.decorItemCollection.GetDecorationDetailsById(RelatedItemId)))
            {
                completeViaRequirmentRoot.SetActive(true);
            }
            else
            {
                completeViaGemRoot.SetActive(true);

                var decorationDetails = ManagerBase<StorageManager>.Instance.decorItemCollection.GetDecorationDetailsById(RelatedItemId);

                completeViaGemRoot.GetComponentInChildren<UILabel>().text = ManagerBase<StorageManager>.Instance.GetDiyCashBuyoutCompletePrice(decorationDetails).ToString();
            }
        }
        else
        {
            SingletonComponent<LogManager>.Instance.logError("Collectible items arent DIY yet", LogPriority.Error, "DIYItemCardController", "calculateStateAsProducedItem");
        }
    }

    /// <summary>
    /// The counter reads "owned/required". For example, 3 owned against 5 required shows "3/5" in
    /// the shortfall color, and 5 of 5 shows "5/5" in the other color.
    /// </summary>
    public void CalculateStateAsRequirmentItem(int requiredQuantity)
    {
        int quantity = this.Quantity;

        if (quantity < requiredQuantity)
        {
            itemQuantityRoot.SetActive(true);

            UILabel label = itemQuantityRoot.GetComponentInChildren<UILabel>();
            label.text = quantity + "/" + requiredQuantity;
            label.color = new Color(0.67058825f, 0.02745098f, 0.02745098f);
        }
        else
        {
            itemQuantityRoot.SetActive(true);

            UILabel label = itemQuantityRoot.GetComponentInChildren<UILabel>();
            label.text = quantity + "/" + requiredQuantity;
            label.color = new Color(0.14509805f, 0.5294118f, 0.050980393f);

            // The true argument also returns inactive sprites, so any hidden child sprite under
            // the counter is switched on once the requirement is met.
            var sprites = itemQuantityRoot.GetComponentsInChildren<UISprite>(true);
            foreach (var item in sprites)
            {
                item.gameObject.SetActive(true);
            }

        }
    }

    /// <summary>
    /// Returns this, so a caller can create and configure a card in one expression. With
    /// isRequirement set it builds a counter card. Otherwise it builds the produced-item card,
    /// where requiredQuantity is not read.
    /// </summary>
    public DIYItemCardController Initialize(int RelatedItemId, DiyItemType type, bool isRequirement = false, int requiredQuantity = 0)
    {
        // These must be set before RelatedItemInfo is read below, because that property picks its
        // manager from ItemType and its key from RelatedItemId.
        this.RelatedItemId = RelatedItemId;
        this.ItemType = type;

        SpritePath path;

        if (RelatedItemInfo != null)
        {
            path = RelatedItemInfo.Thumbnail;
        }
        else
        {
            path = new SpritePath("MainUI", "NoThumbnailIcon");
        }

        // Sizing runs in the callback because the sprite may only be ready after AtlasManager
        // finishes. Requirement cards take the sprite's natural size, and the produced item is
        // forced to 350 by 350.
        ManagerBase<AtlasManager>.Instance.SetSprite(itemImage, path, () =>
        {
            if (isRequirement) itemImage.MakePixelPerfect();
            else itemImage.SetDimensions(350, 350);
        });


        if (isRequirement)
            CalculateStateAsRequirmentItem(requiredQuantity);
        else
            calculateStateAsProducedItem();

        return this;
    }

    /// <summary>
    /// This method called when requirement item card pressed
    /// </summary>
    public void OpenInfoBubble()
    {
        // Only collectible requirements have a bubble. Decorations, and items with no info, ignore
        // the press.
        if (RelatedItemInfo == null || RelatedItemInfo.Type != GeneralItemType.Collectible) return;


        // Reset dismiss duration if already spawned
        if (InformationBubbleController.activeBubble != null && InformationBubbleController.activeBubble.transform.parent == transform)
        {
            InformationBubbleController.activeBubble.durationLeft = InformationBubbleController.DefaultDurationLeft;
            return;
        }


        // Insantiate prefab and find controller
        GameObject prefab = NGUITools.AddChild(gameObject, Resources.Load<GameObject>("Prefabs/PopUpParts/CollectionPopUp/Information Bubble Root"));
        InformationBubbleController controller = prefab.GetComponent<InformationBubbleController>();


        // Prepare data
        CollectibleItem relatedCollectible = ManagerBase<CollectibleItemManager>.Instance.GetItem(RelatedItemInfo.Id);
        // The description comes from the collectible record, looked up by the info Id.
        string infoBubbleText = relatedCollectible.Description;


        // Set data
        prefab.GetComponent<InformationBubbleController>().SetInformationLabel(infoBubbleText);


        // Find the camera to calculate where it is
        Camera cam = GameObject.FindGameObjectWithTag("GUICamera").GetComponent<Camera>();
        int flipped = 1;
        // If the card sits in the right half of the GUI camera's screen, flipped becomes -1 so the
        // bubble opens toward the centre.
        if (cam.WorldToScreenPoint(transform.position).x > cam.pixelWidth / 2)
        {
            flipped = -1;
        }


        // Set bubble position and arrow position
        prefab.transform.localPosition = new Vector3(controller.backgroundSprite.width / 4 * flipped, -controller.backgroundSprite.height / 2, 0);
        // The arrow goes a quarter of the way along an unflipped bubble and three quarters along a
        // flipped one. With a 400-wide background, the bubble is placed at x = 100 or -100, using
        // integer division.
        controller.PutBubbleArrowTo(flipped > 0 ? 0.25f : 0.75f);
        // The card's own collider is handed to the bubble.
        controller.relatedBoxCollider = gameObject.GetComponent<BoxCollider>();

    }
}
