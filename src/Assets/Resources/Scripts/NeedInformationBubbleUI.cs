/*
 * Shows one information bubble at a time for a need button. CreateBubble loads the prefab under
 * the caller's object, and the new instance's OnEnable closes any bubble that is already active
 * and takes the static ActiveBubble slot. SetNeedType then picks the icon and localized text for
 * the need and positions the bubble. Update closes the bubble on a press outside it or, when
 * autoClose is set, once durationLeft runs out. OnDestroy runs the stored callback only for the
 * bubble that still holds the slot.
 */
using System;

using com.calnero.xml;

using FluxCore;

using UnityEngine;

public class NeedInformationBubbleUI : MonoBehaviour
{
    /// <summary>
    /// Tracks the one open bubble; OnEnable overwrites it and OnDestroy clears it.
    /// </summary>
    public static NeedInformationBubbleUI ActiveBubble;
    public UISprite bubbleContainer;
    public bool autoClose;
    /// <summary>
    /// Seconds left before the bubble closes; counted down only while autoClose is true.
    /// </summary>
    public float durationLeft;

    public UISprite informationIcon;
    public UILabel informationLabel;

    /// <summary>
    /// The need button's object, set in SetNeedType. CreateBubble compares against it to skip a
    /// second bubble for the same button, and SetBubblePosition measures its height.
    /// </summary>
    private GameObject attachedObject;

    private Action callback;
    private bool isBeingDestroyed;

    public static void CreateBubble(NeedsUI callerUi, Action callback)
    {
        if (callerUi == null)
        {
            LogManager.Instance.logError("callerUi cannot be null");
            return;
        }

        // Active bubble targets the same instance, abort!
        if (ActiveBubble != null && ActiveBubble.attachedObject == callerUi.gameObject)
        {
            return;
        }

        GameObject prefab = Resources.Load<GameObject>("Prefabs/Menu/Need/InformationBubble");

        // AddChild instantiates the prefab under the caller, and an active prefab runs OnEnable at
        // once, so ActiveBubble already points at the clone when SetNeedType runs.
        GameObject clone = NGUITools.AddChild(callerUi.gameObject, prefab);
        NeedInformationBubbleUI bubbleUI = clone.GetComponent<NeedInformationBubbleUI>();
        bubbleUI.SetNeedType(callerUi);

        bubbleUI.callback = callback;
    }

    public void DestroyBubble()
    {
        // Update can call this every frame until Unity destroys the object at the end of the
        // frame, so the flag keeps the destroy request from repeating.
        if (!isBeingDestroyed)
        {
            isBeingDestroyed = true;
            Destroy(ActiveBubble.gameObject);
        }
    }

    private void OnDestroy()
    {
        AtlasManager.Instance.ReleaseAtlas(this);
        // A bubble replaced through OnEnable is no longer ActiveBubble when it is destroyed, so
        // its callback is skipped; only a bubble closed while it is current fires its callback.
        if (ActiveBubble == this)
        {
            ActiveBubble = null;
            if (callback != null)
            {
                callback();
            }
        }
    }

    private void OnEnable()
    {
        if (ActiveBubble != null)
        {
            ActiveBubble.DestroyBubble();
        }

        ActiveBubble = this;
    }

    private void SetBubblePosition()
    {
        Vector3 middle = UICamera.mainCamera.ViewportToWorldPoint(new Vector3(.5f, .5f, UICamera.mainCamera.nearClipPlane));
        // Example: a container 200 units wide gives mw 60. A bubble 100 units right of the screen
        // centre gives dif 100, which is clamped to 60, so the container sits 60 units left of the
        // bubble. The container is pulled toward the centre by at most 30% of its width.
        float mw = bubbleContainer.transform.CalculateAbsoluteWidgetBounds().size.x * .3f;
        float dif = transform.position.x - middle.x;
        bubbleContainer.transform.SetPositionX(transform.position.x - Mathf.Clamp(dif, -mw, mw));

        Vector3 dy = transform.position;
        // The bubble then drops by a tenth of the attached button's height.
        dy.y -= (this.attachedObject.transform.CalculateAbsoluteWidgetBounds().size.y * .1f);
        this.transform.position = dy;
    }

    private void SetNeedType(NeedsUI callerUi)
    {
        attachedObject = callerUi.gameObject;
        SpritePath spritePath = new SpritePath();
        // Names outside these five keep the default SpritePath.
        switch (callerUi.needName)
        {
        case "Hunger":
            spritePath = new SpritePath("DecorationUI", "RoomIcon/RoomIconKitchen");
            break;
        case "Fun":
            spritePath = new SpritePath("DecorationUI", "RoomIcon/RoomIconFun");
            break;
        case "Rest":
            spritePath = new SpritePath("DecorationUI", "RoomIcon/RoomIconBedroom");
            break;
        case "Hygiene":
            spritePath = new SpritePath("DecorationUI", "RoomIcon/RoomIconBathroom");
            break;
        case "Social":
            spritePath = new SpritePath("MainUI", "BottomMenu/TownCenterIcon");
            break;
        }

        // The atlas loads in a coroutine and is released in OnDestroy. The label key built below
        // follows the need name, so Hunger gives ui.menu.need.hunger.info.
        StartCoroutine(AtlasManager.Instance.LoadAtlas(this, spritePath.AtlasName));
        AtlasManager.Instance.SetSprite(informationIcon, spritePath);

        // Assign Autolocalizer keys
        informationLabel.GetComponent<LocalizedLabelUI>().SetLocalizationTextKey("ui.menu.need." + callerUi.needName.ToLowerInvariant() + ".info");

        SetBubblePosition();
    }

    private void Update()
    {
        if (Input.GetMouseButton(0) || Input.touchCount > 0)
        {
            // Closes on a press when nothing is selected or the selection lies outside this
            // bubble's hierarchy; a press on the bubble's children keeps it open.
            if (UICamera.selectedObject == null || (UICamera.selectedObject != ActiveBubble && !UICamera.selectedObject.transform.IsChildOf(transform)))
            {
                DestroyBubble();
            }
        }

        if (autoClose)
        {
            durationLeft -= Time.deltaTime;
            if (durationLeft <= 0)
            {
                DestroyBubble();
            }
        }
    }
}
