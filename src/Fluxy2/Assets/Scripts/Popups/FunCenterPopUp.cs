/*
 * Full-screen fun-center pop-up. Start pins the close button to the top-right anchor and destroys
 * the pop-up when the close tween finishes. The background is sized to cover the screen, and
 * Subscribe and CancelSubscription attach and detach a resize handler that resizes it again.
 * Closing reopens the town map unless it is already open.
 */
using FluxCore;
using UnityEngine;

public class FunCenterPopUp : PopUpBase, ISubscriber
{
    public UIButton closeButton;

    private void Start()
    {
        Init();
        closeButton.GetComponent<UISprite>().SetAnchor(Util.FindAnchor(UIAnchor.Side.TopRight).gameObject);
        closeButton.GetComponent<UISprite>().ResetAndUpdateAnchors();
        closeButton.GetComponent<UIPlayTween>().tweenTarget = gameObject;
        EventDelegate.Add(closeButton.GetComponent<UIPlayTween>().onFinished, CloseButtonClicked);
        ScreenSizeChanged();
    }

    public void CloseButtonClicked()
    {
        DestroyPopup();
        if (!ManagerBase<PopUpManager>.Instance.IsOpen("TownMapPopUp"))
        {
            ManagerBase<PopUpManager>.Instance.CreatePopUp("TownMapPopUp", new PopUpMeta { AutoHideUi = false });
        }
    }

    private void ScreenSizeChanged()
    {
        // Converts screen pixels to UI units and adds 50 as a margin. For example, a width of 1920
        // with a pixelSizeAdjustment of 0.5 gives 960 + 50 = 1010.
        background.width = Mathf.CeilToInt((Screen.width * Util.FindRoot(false).pixelSizeAdjustment)) + 50;
        background.height = Mathf.CeilToInt((Screen.height * Util.FindRoot(false).pixelSizeAdjustment)) + 50;
    }

    public void Subscribe()
    {
        UICamera.onScreenResize += ScreenSizeChanged;
    }

    public void CancelSubscription()
    {
        UICamera.onScreenResize -= ScreenSizeChanged;
    }
}
