/*
 * Shows a darkened tutorial popup and, when a focus object type is set, also masks around that
 * object and points an arrow at it. The tutorial is held until the popup and both sub-steps are
 * done. Begin builds the popup, a TutorialMaskStep and an ArrowShowStep, and IsComplete needs all
 * three. Refresh and Finish pass through to the two sub-steps. With a clickable focus object, the
 * accept button is hidden and the popup counts as done at once, so progress waits on the mask
 * step, which completes on a click on that object.
 */
using UnityEngine;

/// <summary>
/// A halting step. Popup is visible.
/// </summary>
internal class DarkenAndPopupStep : ITutorialStep
{
    public string OKText;
    public com.calnero.xml.SpritePath Sprite;
    public string Text;
    private TutorialObjectType _focusObjectType;
    private TutorialMaskStep _maskStep;
    private ArrowShowStep _arrowStep;
    private DarkenAndPopupUI _popup;
    private bool _isComplete = false;
    /// <summary>
    /// Bottom unless the second constructor sets it; CreatePopUp raises Bottom-anchored popups
    /// slightly.
    /// </summary>
    private UIAnchor.Side PopupPosition = UIAnchor.Side.Bottom;

    public DarkenAndPopupStep(string text, string oKText, com.calnero.xml.SpritePath sprite, TutorialObjectType focusObjectType = TutorialObjectType.Invalid)
    {
        Text = text;
        Sprite = sprite;
        OKText = oKText;
        _focusObjectType = focusObjectType;
    }

    public DarkenAndPopupStep(string text, string oKText, com.calnero.xml.SpritePath sprite, UIAnchor.Side popupPosition, TutorialObjectType focusObjectType = TutorialObjectType.Invalid)
    {
        Text = text;
        Sprite = sprite;
        OKText = oKText;
        _focusObjectType = focusObjectType;
        PopupPosition = popupPosition;
    }

    #region ITutorialStep Members

    public void Begin()
    {
        // For a popup without a clickable focus object, the accept callback is the only path that
        // sets _isComplete. The popup destroys itself right after the callback.
        _popup = DarkenAndPopupUI.CreatePopUp(Text, OKText, Sprite, PopupPosition,
           () =>
           {
               _isComplete = true;
           });
        // If the prefab has no popup script, the step counts as done instead of waiting for an
        // accept that cannot happen.
        if (_popup == null)
            _isComplete = true;
        if (_focusObjectType != TutorialObjectType.Invalid)
        {
            TutorialObject clickableObject = TutorialManager.Instance.GetTutorialObject(_focusObjectType);
            if ((clickableObject != null) && (clickableObject.IsClickable()))
            {
                if (_popup != null)
                    _popup.DisableAcceptButton();
                _isComplete = true;
            }
        }
        _maskStep = new TutorialMaskStep(_focusObjectType);
        _arrowStep = new ArrowShowStep(_focusObjectType);
        _maskStep.Begin();
        // Runs after _maskStep.Begin(), which can switch NGUI elements off, so the accept button
        // is switched back on.
        if (_popup != null)
            Util.ChangeNguiActiveState(true, new GameObject[] { _popup.accept.gameObject });
        TouchManager.Instance.EnableTouch(false);
        _arrowStep.Begin();
    }

    public bool IsComplete()
    {
        return _isComplete && _maskStep.IsComplete() && _arrowStep.IsComplete();
    }

    public void Refresh()
    {
        _maskStep.Refresh();
        _arrowStep.Refresh();
    }

    public void Finish()
    {
        _maskStep.Finish();
        _arrowStep.Finish();
        _maskStep = null;
        _arrowStep = null;
        TouchManager.Instance.EnableTouch(true);
        // Without a focus type the popup removes itself when accepted. With one, the accept button
        // was hidden or may never be pressed, so Finish destroys the popup here; an already
        // destroyed popup compares equal to null.
        if ((_focusObjectType != TutorialObjectType.Invalid) && (_popup != null))
        {
            Object.Destroy(_popup.gameObject);
        }
    }

    public void Reset()
    {
        _isComplete = false;
    }

    #endregion
}
