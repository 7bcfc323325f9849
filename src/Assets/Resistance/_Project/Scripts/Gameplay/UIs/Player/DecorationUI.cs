/*
 * A floating edit menu for one placed decoration, relatedDecorItem. Start records it in one of two
 * static slots by trial state, attaches it to the UI centre and places it over the item. As a
 * camera subscriber, it is moved again whenever the camera scrolls. Cancelling removes an unbought
 * item. Storing either plays a storing animation and destroys the item, or shows a storage-full
 * popup filled with capacity values.
 */
using FluxCore;
using UnityEngine;

public class DecorationUI : ConditionalButtonUI, ICameraSubscriber
{
    /// <summary>
    /// Start fills each slot only while it is empty. activeDecorationUI holds the first non-trial
    /// menu and activeStoreUI the first trial one.
    /// </summary>
    public static DecorationUI activeDecorationUI;
    public static DecorationUI activeStoreUI;
    public bool isTrialDecoration;
    public PriceController priceUI;
    public GameObject relatedDecorItem;
    /// <summary>
    /// Key/value pairs for the popup text. The odd slots are overwritten before each popup.
    /// </summary>
    private readonly string[] storageFullReplacementList = { "currentstoragecapacity", string.Empty, "nextstoragecapacity", string.Empty, "nextstoragelevel", string.Empty };

    public void CancelButtonClicked()
    {
        // With no related item, only this menu is destroyed.
        if (relatedDecorItem != null)
        {
            LogManager.Instance.logAction(2105000, 0, null, null, 0, string.Empty, LogPriority.Low);
            var item = relatedDecorItem.GetComponent<DecorationItemController>();
            if (item != null)
            {
                HouseManager.Instance.unboughtDecorationItems.Remove(item);
                item.DestroyDecoration(false);
            }
        }
        // Destroys the menu within this frame rather than at the end of it.
        DestroyImmediate(gameObject);
    }

    public void RefreshMenu()
    {
        if (relatedDecorItem != null)
        {
            var controller = relatedDecorItem.GetComponent<DecorationItemController>();
            if (controller != null)
            {
                // State 1 shows the trial price and state 0 is used for owned items; nothing
                // changes if the item or its controller is missing.
                if (controller.isTrialDecoration)
                {
                    ChangeState(1);
                    priceUI.SetCurrency(controller.decorationDetails.ItemInfo.Price);
                }
                else
                {
                    ChangeState(0);
                }
            }
        }
    }

    public void StorageButtonClicked()
    {
        if (relatedDecorItem == null)
            return;
        // Counts the item's own controller plus any child controllers, so an item carrying two
        // child decorations needs room for 3.
        var decorationsToStore = relatedDecorItem.GetComponentsInChildren<DecorationItemController>().Length;
        if (StorageManager.Instance.HasStorageCapacity(StorageType.Decoration, 0, decorationsToStore))
        {
            LogManager.Instance.logAction(2104410, 0, null, null, 0, string.Empty, LogPriority.Low);
            var controller = relatedDecorItem.GetComponent<DecorationItemController>();
            // A separate copy with the same mesh, material and pose plays the storing animation,
            // because the real item is destroyed at the end of this branch.
            var storageObj = new GameObject(relatedDecorItem.gameObject.name, typeof(MeshRenderer), typeof(MeshFilter))
            {
                transform =
                {
                    position = relatedDecorItem.transform.position,
                    rotation = relatedDecorItem.transform.rotation
                }
            };
            var mesh = relatedDecorItem.GetComponent<MeshFilter>().mesh;
            storageObj.GetComponent<MeshFilter>().mesh = mesh;
            storageObj.GetComponent<MeshRenderer>().material = relatedDecorItem.GetComponent<MeshRenderer>().material;
            // The copy sits under a root at the same position, and destroying that root after 4
            // seconds also removes the copy.
            var animationObj = new GameObject("AnimationRoot-" + storageObj.name)
            {
                transform =
                {
                    position = storageObj.transform.position
                }
            };
            storageObj.transform.parent = animationObj.transform;
            var anim = storageObj.AddComponent<Animation>();
            // Floor decorations use their own clip. The clip is loaded from Resources and
            // registered under its name before it is played.
            var animationClipName = controller.decorationDetails.Type == DecorationType.FloorDecoration ? "storageAnimation_floor" : "storageAnimation";
            var clipGo = Resources.Load<AnimationClip>(animationClipName);
            anim.clip = clipGo;
            anim.AddClip(clipGo, animationClipName);
            anim.Play(animationClipName);
            
            // An empty marker at the item's position gives the label tween a target that outlives
            // the destroyed item; it removes itself after a delay of 3.
            var storedItemPositionGO = new GameObject("TempStoredPosition");
            storedItemPositionGO.transform.position = controller.transform.position;
            
            var tween = TweenHelper.CreateTween();
            tween.SetLocalizationKey("ui.storeditemtweenlabel");
            tween.SetTextDimensions(700, 120);
            tween.FollowTarget(storedItemPositionGO.transform);

            storedItemPositionGO.AddComponent<DoActionAndDeleteSelf>()
                .SetDelay(3)
                .SetToDoAction(() => Destroy(storedItemPositionGO));
            
            Destroy(animationObj, 4);
            Util.SafetyDestroy(gameObject);
            // Passes true for bought items and false for trial ones.
            controller.DestroyDecoration(!controller.isTrialDecoration);
        }
        else
        {
            var capacityLevel = StorageManager.Instance.GetStorageCapacityLevel(StorageType.Decoration, 0);
            var storageCapacity = StorageManager.Instance.GetStorageCapacityDetails(StorageType.Decoration, 0);
            var nextLevelElement = storageCapacity.StorageLevelList.Find(s => s.Level == capacityLevel + 1);
            var currentLevelElement = storageCapacity.StorageLevelList.Find(s => s.Level == capacityLevel);
            // With no next level, the message without the next level is used, and slots 3 and 5
            // become "UNKNOWN".
            var description = nextLevelElement == null ? "ui.popup.decorationstoragefull.descriptionwithoutnextlevel" 
                : "ui.popup.decorationstoragefull.descriptionwithnextlevel";
            storageFullReplacementList[1] = currentLevelElement != null ? currentLevelElement.Capacity.ToString() : "UNKNOWN";
            storageFullReplacementList[3] = nextLevelElement != null ? nextLevelElement.Capacity.ToString() : "UNKNOWN";
            // Slot 5 is the player level that the next storage level requires.
            storageFullReplacementList[5] = nextLevelElement != null ? nextLevelElement.Requirements.GetRequirement(RequirementType.Level).Value.ToString() : "UNKNOWN";
            
            var storageFullPopUp = new ConfirmationPopUp.PopUpData
            {
                Title = "ui.popup.decorationstoragefull.title",
                Message = description,
                MessageReplacementList = storageFullReplacementList,
                AcceptText = "ui.popup.decorationstoragefull.okbutton.label"
            };
            PopUpMeta popUpMeta = new PopUpMeta
            {
                Data = storageFullPopUp
            };
            
            ConfirmationPopUp.CreatePopUp(popUpMeta);
        }
    }

    /// <summary>
    /// Converts the item's world position from the main camera into NGUI camera space and raises it
    /// by half the BoxCollider height, or 0 without a collider. Wall and frame items flip below the
    /// item if the top would pass the screen edge. With y 0.9, height 1 and edge 1.0,
    /// 0.9+0.5+0.15=1.55 is over the edge, so y becomes 0.9+0.5-0.4=1.0. Floor items go 0.2 higher.
    /// </summary>
    public void UpdatePosition()
    {
        if (relatedDecorItem == null)
            return;

        var nguiCamera = Util.GetNguiCamera();
        var decorationScreenPos = Util.ConvertCameraPosToAnother(relatedDecorItem.transform.position, Camera.main,
            nguiCamera);
        var boxCollider = relatedDecorItem.GetComponent<BoxCollider>();
        var furnitureHeight = boxCollider == null ? 0f : boxCollider.size.y;
        var xPos = decorationScreenPos.x;
        var yPos = decorationScreenPos.y + furnitureHeight * 0.5f;
        // Requires a DecorationItemController on the item.
        var decorationDetails = relatedDecorItem.GetComponent<DecorationItemController>().decorationDetails;
        if (decorationDetails.Type == DecorationType.WallDecoration ||
            decorationDetails.Type == DecorationType.FrameDecoration)
        {
            var topRight = Util.GetCameraEdgePosition(DirectionType.Up, nguiCamera);

            if (decorationScreenPos.y + furnitureHeight * 0.5f + 0.15f > topRight.y)
                yPos = decorationScreenPos.y + furnitureHeight * 0.5f - 0.4f;
        }
        else if (decorationDetails.Type == DecorationType.FloorDecoration)
        {
            yPos += 0.2f; 
        }
        // Keeps the parent's z so only x and y follow the item.
        transform.position = new Vector3(xPos, yPos, transform.parent.position.z);
    }

    private void Start()
    {
        Init();
        if (activeDecorationUI == null && !isTrialDecoration)
            activeDecorationUI = this;
        if (activeStoreUI == null && isTrialDecoration)
            activeStoreUI = this;
        Util.SetUiParent(transform.gameObject, UIAnchor.Side.Center);
        // A bool converts to "True" or "False", so the two menu kinds get distinct names.
        name = "DecorationEditMenu" + isTrialDecoration;
        transform.localScale = Vector3.one;
        if (relatedDecorItem == null)
        {
            // A missing item is only logged; UpdatePosition then returns without moving the menu.
            LogManager.Instance.logError("Related Decor Item is null", LogPriority.Mandatory, "DecorationUI",
                "UpdatePosition", null);  
        }
        UpdatePosition();

        if (DecorationModeRibbonUI.Instance != null)
        {
            // Entering decoration mode also closes the decoration panel, but only when the ribbon
            // exists.
            DecorationModeRibbonUI.Instance.EnteredDecorationMode();
            UIManager.Instance.GetPanelByTag("DecorationPanel").GetComponent<DecorationPanelController>().ClosePanel(false);    
        }
    }

    public void CameraPositionChanged(Vector3 deltaPosition)
    {
        UpdatePosition();
    }

    public void CancelSubscription()
    {
        // Subscribing and cancelling both do nothing when the main camera has no
        // CameraScrollController.
        var cameraController = Camera.main.GetComponent<CameraScrollController>();
        if (cameraController != null)
            cameraController.RemoveDelegate(this);
    }

    public void Subscribe()
    {
        var cameraController = Camera.main.GetComponent<CameraScrollController>();
        if (cameraController != null)
            cameraController.AddDelegate(this);
    }
}
