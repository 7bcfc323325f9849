/*
 * Shows one recipe ingredient: its thumbnail, the player's count against the needed count, a tick
 * when the player has enough, and an info bubble on request. setTargetItemWithQuantity must be
 * called before ResetInformation, which sets the thumbnail and passes refreshState as the sprite
 * callback. refreshState, OnPlayerItemChange and OpenInfoBubble all read the target. Changes to
 * that item refresh the count.
 */
using FluxCore;
using UnityEngine;
using Object = UnityEngine.Object;

public class IngredientUI : BaseUI, ICollectionSubscriber, IPoolable
{
    [SerializeField]
    private UILabel quantity;

    private ItemIdWithQuantity targetItemWithQuantity;

    [SerializeField]
    private UISprite thumbnail;
    [SerializeField]
    private UISprite tick;

    public void OpenInfoBubble()
    {
        // If the active bubble is already a child of this ingredient, its lifetime is restarted
        // instead of opening another bubble.
        if(null != InformationBubbleController.activeBubble && InformationBubbleController.activeBubble.transform.parent == transform)
        {
            InformationBubbleController.activeBubble.durationLeft = InformationBubbleController.DefaultDurationLeft;
            return;
        }

        var bubbleSuccess = NGUITools.AddChild(gameObject, Resources.Load<GameObject>("Prefabs/PopUpParts/CollectionPopUp/Information Bubble Root"));
        var iBubbleController = bubbleSuccess.GetComponent<InformationBubbleController>();

        iBubbleController.SetInformationLabel(targetItemWithQuantity.Item.Description);

        var guiCam = GameObject.FindGameObjectWithTag("GUICamera").GetComponent<Camera>();
        var factor = 1;
        // card is on the right hand side of the screen so we actually pull information bubble to the left
        if (guiCam.WorldToScreenPoint(transform.position).x > guiCam.pixelWidth/2)
            factor *= -1;
        
        bubbleSuccess.transform.localPosition = new Vector3(iBubbleController.backgroundSprite.width / 4 * factor, -iBubbleController.backgroundSprite.height / 2);
        iBubbleController.PutBubbleArrowTo(factor > 0 ? .25f : .75f); // put bubble arrow to left or right popup corner
        // The bubble stays open while touches land on this object's own collider.
        iBubbleController.relatedBoxCollider = gameObject.GetComponent<BoxCollider>();
    }

    public void refreshState()
    {
        if(null == targetItemWithQuantity)
        {
            SingletonComponent<LogManager>.Instance.logError("Can't refresh state. No Item With Quantity provided");
            return;
        }

        var itemQuantity = ManagerBase<CollectibleItemManager>.Instance.GetPlayerItemQuantity(targetItemWithQuantity.Item);
        // Example: owning 2 of 5 needed prints "2/5" in the shortfall color with no tick. Owning 5
        // or more shows the tick and the met color.
        quantity.text = itemQuantity + "/" + targetItemWithQuantity.Quantity;

        if (itemQuantity >= targetItemWithQuantity.Quantity) {
            // tick is optional, and both branches skip it when it is unset.
            if(null != tick)
                tick.gameObject.SetActive(true);

            quantity.color = ColorHelper.HexStrToColor("1E7A09");
        }
        else {
            if(null != tick)
                tick.gameObject.SetActive(false);

            quantity.color = ColorHelper.HexStrToColor("AD1010");
        }
    }

    public void setTargetItemWithQuantity(ItemIdWithQuantity iiwq)
    {
        targetItemWithQuantity = iiwq;
    }
    
// Use this for initialization
void Start ()
{
    Init();
}

#region ICollectionSubscriber implementation

public void CancelSubscription() {
        if(ManagerBase<CollectibleItemManager>.IsManagerActive())
            ManagerBase<CollectibleItemManager>.Instance.RemoveDelegate(this);
    }

    public void OnPlayerItemChange(int itemId, int oldValue, int newValue) {
        // Requires a target to be set; changes to other items are ignored.
        if(itemId == targetItemWithQuantity.Item.ItemInfo.Id)
            refreshState();
    }

    public void OnPlayerTypeStorageChange(int typeId, int oldLevel, int newLevel)
{
}

    public void Subscribe() {
        ManagerBase<CollectibleItemManager>.Instance.AddDelegate(this);
    }

    #endregion

#region IPoolable implementation

    public void PrepareForPool() {
        // Releases the atlas of the thumbnail set in ResetInformation.
        ManagerBase<AtlasManager>.Instance.ReleaseAtlas(thumbnail);
    }

    #endregion

    public void ResetInformation() {
        if(null == targetItemWithQuantity) {
            SingletonComponent<LogManager>.Instance.logError("No Item With Quantity provided");
            return;
        }
        // The count is refreshed through the callback handed to SetSprite rather than called
        // directly here.
        ManagerBase<AtlasManager>.Instance.SetSprite(thumbnail,targetItemWithQuantity.Item.ItemInfo.Thumbnail, refreshState);
    }
}
