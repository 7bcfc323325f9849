/*
 * Builds and shows the color-variant panel of the dress-up menu for the selected customizable
 * item. When the wardrobe reports a selection, the item is stored and the old buttons are
 * destroyed. Up to five new buttons are then created under the child widget container and laid out
 * by the grid. The panel tweens in for multi-color items and out for others, and a button click
 * refreshes all button states and passes the item and variant to the wardrobe manager.
 */
using UnityEngine;
using System.Collections.Generic;
using FluxCore;

public class MultiColorMenuLoader : BaseUI, ICustomizableItemSubscriber
{
    public CustomizableItem selectedItem;

    public TweenPosition editNamePanel;

    /// <summary>
    /// Cap on buttons per item; variants past this count are skipped.
    /// </summary>
    private const int LIMIT_MULTICOLOR_ITEM = 5;

    /// <summary>
    /// Buttons from the last RefreshPanel; they are destroyed on the next refresh and walked on
    /// every click to update their states.
    /// </summary>
    private List<MultiColorButtonUI> buttonList = new List<MultiColorButtonUI>();

    /// <summary>
    /// Position tween on this object, looked up in RefreshPanel; while it is null, opening and
    /// closing do nothing.
    /// </summary>
    private TweenPosition tweenPos;

    // Use this for initialization
    private void Start()
    {
        Init();
        RefreshPanel();
        // RefreshPanel runs first because it caches the tween, so this reverse play can actually
        // close the panel.
        ClosePanel();
    }

    private void CreateMenuItem(MultiColorDetail multiColorDetail, Transform parent, bool usePool = false)
    {
        if (multiColorDetail == null)
        {
            SingletonComponent<LogManager>.Instance.logError("multi color detail cannot be null");
            return;
        }
        if (parent == null)
        {
            SingletonComponent<LogManager>.Instance.logError("parent cannot be null");
            return;
        }
        var menuItemPrefab = Resources.Load<GameObject>("Prefabs/Menu/DressUp/DressUpMultiColorButton");
        // A missing prefab falls back to an empty child.
        var menuItemGameObject = menuItemPrefab != null ? NGUITools.AddChild(gameObject, menuItemPrefab) : NGUITools.AddChild(gameObject);
        // The child is created under this object and then moved under the container.
        menuItemGameObject.transform.parent = parent;

        menuItemGameObject.name = "MenuItem_" + multiColorDetail.Type;

        // If the prefab has no button component, MenuPrefabs.MultiColorButton supplies one.
        var menuItem = menuItemGameObject.GetComponent<MultiColorButtonUI>() ?? MenuPrefabs.MultiColorButton(menuItemGameObject);

        menuItem.multiColorDetail = multiColorDetail;

        buttonList.Add(menuItem);
    }

    private void CreateMenuItems()
    {
        if (selectedItem == null)
            return;
        if (!selectedItem.IsMultiColorItem())
            return;
        
        var panel = GetMenuItemParentGameObject();

        var itemCount = 0;

        foreach (var multiColorDetail in selectedItem.ItemInfo.MultiColorDetails)
        {
            // A thrown exception is logged and not counted; a call that returns early on a null
            // detail still counts towards the limit.
            try
            {
                CreateMenuItem(multiColorDetail,panel.transform);
                itemCount++;
            }
            catch (System.Exception)
            {
                SingletonComponent<LogManager>.Instance.logError("MultiColor MenuItem creation failed", logPriority: LogPriority.Critical);
            }
            // E.g. with seven variants, the loop stops once five have been counted.
            if (itemCount==LIMIT_MULTICOLOR_ITEM)
            {
                break;
            }
        }
        RefreshMenuItemPositions();
    }

    private GameObject GetMenuItemParentGameObject()
    {
        // The first UIWidgetContainer in this object or its children is the parent for the
        // buttons.
        return (gameObject.GetComponentInChildren(typeof (UIWidgetContainer)) as UIWidgetContainer).gameObject;
    }

    private void RefreshMenuItemPositions()
    {
        gameObject.GetComponentInChildren<UIGrid>().Reposition();
    }

    public void ColorButtonClicked(MultiColorDetail multiColorDetail)
    {
        foreach (var buttonUi in buttonList)
        {
            buttonUi.RefreshState(multiColorDetail);
        }

        // Button states are updated first, then the wardrobe manager receives the item and the
        // chosen variant.
        ManagerBase<WardrobeManager>.Instance.SelectCustomizableItem(selectedItem, multiColorDetail);
    }

    public void ClosePanel()
    {
        if (tweenPos != null)
            tweenPos.PlayReverse();
    }

    public void OpenPanel()
    {
        if (tweenPos != null)
            tweenPos.PlayForward();
    }

    private void RefreshPanel()
    {
        if (tweenPos == null)
            tweenPos = gameObject.GetComponent<TweenPosition>();

        foreach (var buttonUi in buttonList)
        {
            // DestroyImmediate removes the old buttons before the new ones are created and the
            // grid is repositioned.
            DestroyImmediate(buttonUi.gameObject);
        }
        buttonList.Clear();

        CreateMenuItems();
    }

    #region ICustomizableItemSubscriber implementation

    /// <inheritdoc />
    public void CancelSubscription()
    {
        if (ManagerBase<WardrobeManager>.IsManagerActive())
        {
            ManagerBase<WardrobeManager>.Instance.RemoveDelegate(this, new List<WardrobeEventType>()
            {
                WardrobeEventType.CustomizableItemSelected,
                WardrobeEventType.CustomizableItemDeselected
            });
        }
    }

    /// <inheritdoc />
    public void Subscribe()
    {
        ManagerBase<WardrobeManager>.Instance.AddDelegate(this, new List<WardrobeEventType>()
        {
            WardrobeEventType.CustomizableItemSelected,
            WardrobeEventType.CustomizableItemDeselected
        });
    }

    /// <inheritdoc />
    public void CustomizableItemBought(CustomizableItem cItem)
    {
        // no op
    }

    /// <inheritdoc />
    public void CustomizableItemDeselected(CustomizableItem cItem, bool onlyRefresh)
    {
        // no op
    }

    /// <inheritdoc />
    public void CustomizableItemSelected(CustomizableItem cItem)
    {
        // A null item is logged and ignored, and the panel stays as it was.
        if (cItem == null)
        {
            SingletonComponent<LogManager>.Instance.logError("cItem cannot be null", LogPriority.Error, "MultiColorMenuLoader", "CustomizableItemSelected");
            return;
        }
        selectedItem = cItem;
        if (selectedItem.IsMultiColorItem())
        {
            RefreshPanel();
            OpenPanel();
        }
        else
        {
            ClosePanel();
        }
        // The edit-name tween plays in reverse on every valid selection, whatever the item type.
        if (editNamePanel != null)
        {
            editNamePanel.PlayReverse();
        }
    }

    #endregion
}
