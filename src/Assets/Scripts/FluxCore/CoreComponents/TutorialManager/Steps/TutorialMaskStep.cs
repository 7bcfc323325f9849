/*
 * Darkens the screen with a mask prefab and, for a focus object, clips the mask to that object and
 * waits for a click on it. Only one mask exists at a time: the static _activeMask is shared by all
 * instances, each ShowMask first fades out the previous mask, and HideMask fades out the current
 * one. Global touch is switched off while a mask is shown and back on when it is removed.
 */
using UnityEngine;

/// <summary>
/// A non-halting masking step. Mask is visible. It also disables supplied ui element.
/// </summary>
public class TutorialMaskStep : ITutorialStep
{
    /// <summary>
    /// Static, so a new step's ShowMask takes over any mask left by an earlier step.
    /// </summary>
    private static UIPanel _activeMask;
    private const string MASK_NAME = "TutorialMask";

    private TutorialObjectType _focusObjectType;
    private TutorialObject _focusObject;
    private bool _isComplete = false;

    public TutorialMaskStep(TutorialObjectType focusObjectType)
    {
        _focusObjectType = focusObjectType;
    }

    private void OnTargetClick()
    {
        _isComplete = true;
    }

    #region ITutorialStep Members

    public void Begin()
    {
        // With no focus type, or no registered object of that type, the mask is still shown,
        // unclipped, and the step is done at once.
        if (_focusObjectType == TutorialObjectType.Invalid)
        {
            _isComplete = true;
            ShowMask();
            return;
        }
        _focusObject = TutorialManager.Instance.GetTutorialObject(_focusObjectType);
        if (_focusObject == null)
        {
            _isComplete = true;
            ShowMask();
            return;
        }
        // A clickable object keeps the step open until OnTargetClick fires. For other objects,
        // their buttons are disabled and the step completes immediately.
        if (_focusObject.IsClickable())
        {
            _focusObject.SubscripeClickHandler(OnTargetClick);
            Util.ChangeNguiActiveState(false, null, _focusObject.gameObject);
        }
        else
        {
            // Passing true collects inactive buttons too.
            UIButton[] buttons = _focusObject.gameObject.GetComponentsInChildren<UIButton>(true);
            if (buttons.Length > 0)
            {
                GameObject[] disabledButton = new GameObject[buttons.Length];
                for(int i = 0; i < buttons.Length; i++)
                {
                    disabledButton[i] = buttons[i].gameObject;
                }
                Util.ChangeNguiActiveState(false, null, disabledButton);
            }
            _isComplete = true;
        }
        ShowMask(_focusObject);
    }

    public void Finish()
    {
        if (_focusObject != null)
        {
            // Switches NGUI back on as a whole, not only the elements disabled in Begin.
            Util.ChangeNguiActiveState(true);
            if (_focusObject.IsClickable())
            {
                _focusObject.UnsubscripeClickHandler(OnTargetClick);
            }
        }
        HideMask();
    }

    public bool IsComplete()
    {
        return _isComplete;
    }

    public void Refresh()
    {

    }

    public void Reset()
    {
        _isComplete = false;
    }

    #endregion

    private static void HideMask()
    {
        RemoveActiveMask();
    }

    private static void ShowMask(TutorialObject focusItem = null)
    {
        RemoveActiveMask();

        GameObject go = Extensions.AddChild(UIAnchor.Side.Center, "Prefabs/Tutorial/TutorialMask");
        _activeMask = go.GetComponent<UIPanel>();
        if (_activeMask == null)
            return;
        _activeMask.gameObject.name = MASK_NAME;
        PopUpManager.SetPositionFromDepth(_activeMask.transform, _activeMask.depth);
        _activeMask.GetComponentInChildren<TweenColor>().PlayForward();

        if (focusItem != null)
        {
            Util.SetClippingMask(_activeMask, focusItem.gameObject);
            // Without a focus item, the mask keeps its BoxCollider.
            Object.Destroy(_activeMask.GetComponent<BoxCollider>());
        }
        TouchManager.Instance.EnableTouch(false);
    }

    private static void RemoveActiveMask()
    {
        if (_activeMask == null)
        {
            return;
        }
        // A clipping texture is destroyed explicitly before clipping is reset to None.
        if (_activeMask.clipping != UIDrawCall.Clipping.None)
        {
            if (_activeMask.clipTexture != null)
            {
                Texture2D texture = _activeMask.clipTexture;
                _activeMask.clipTexture = null;
                Object.Destroy(texture);
            }
            _activeMask.clipping = UIDrawCall.Clipping.None;
        }
        TweenColor color = _activeMask.GetComponentInChildren<TweenColor>();
        // Captured in a local because _activeMask is cleared below, before the fade ends.
        UIPanel maskPanel = _activeMask;
        EventDelegate.Add(color.onFinished, delegate
        {
            // The handler checks the direction so the panel is destroyed only when the reverse
            // fade finishes.
            if (UITweener.current.direction == AnimationOrTween.Direction.Reverse)
            {
                Object.Destroy(maskPanel.gameObject);
            }
        });
        color.PlayReverse();
        _activeMask = null;
        TouchManager.Instance.EnableTouch(true);
    }
}
