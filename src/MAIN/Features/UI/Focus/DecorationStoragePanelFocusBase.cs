/*
 * Gives the decoration and storage focus controls their shared steps: a lazily cached
 * DecorationPanelController taken from the same GameObject, which RequireComponent guarantees is
 * there. GoToDefaultState resets the tabs and OpenDecorationPanel brings the panel on screen.
 * Subclasses call these before selecting their own tabs.
 */
using FluxCore;
using UnityEngine;

/// <summary>
/// Base class to focus UI related to decoration panel or the storage panel
/// </summary>
[RequireComponent(typeof(DecorationPanelController))]
public abstract class DecorationStoragePanelFocusBase : FocusUIBase
{
    private DecorationPanelController decorationPanelController = null;
    protected DecorationPanelController DecorationPanelController
    {
        get
        {
            // The controller is looked up once and then reused; it is looked up again only if the
            // cached reference compares as null.
            if (decorationPanelController == null)
            {
                decorationPanelController = GetComponent<DecorationPanelController>();
            }
            return decorationPanelController;
        }
    }

    [ContextMenu("Go To DefaultState")]
    protected void GoToDefaultState()
    {
        RoomSelectionButtonUI roomTab = DecorationPanelController.roomTabButton.GetComponent<RoomSelectionButtonUI>();
        // When the room tab is not active, the shop tab is clicked instead, but only if the
        // storage tab is currently selected.
        if (roomTab != null && roomTab.gameObject.activeInHierarchy)
        {
            roomTab.GetComponent<UIButton>().ForceOnClick();
            roomTab.GetComponent<UIPlayTween>().Play(true);
        }
        else
        {
            TabButton storageTabButton = DecorationPanelController.storageTabButton.GetComponent<TabButton>();
            if (storageTabButton != null)
            {
                if (storageTabButton.IsTabButtonSelected)
                {
                    //click the shop tab so the storage tab is no longer selected
                    DecorationPanelController.shopTabButton.GetComponent<TabButton>().unselectedButton.GetComponent<UIButton>().ForceOnClick();
                }
            }
        }
    }

    protected void OpenDecorationPanel()
    {
        FindObjectOfType<MainUI>().ChangeModeToDecoration();
        // The panel is moved in by playing its position tween forward after the main UI switches
        // to decoration mode.
        DecorationPanelController.GetComponent<TweenPosition>().PlayForward();
    }
}
