/*
 * Shows an animated finger on a scroll view and waits until the player starts dragging it. With no
 * focus type, or no UIScrollView on the focus object, the step finishes at once. Begin hooks the
 * scroll's onDragStarted, and Finish unhooks it and destroys the finger.
 */
using UnityEngine;

/// <summary>
/// A non-halting step. Shows a finger that moves in the direction of selected scroll.
/// </summary>
internal class FingerShowStep : ITutorialStep
{
    private TutorialObjectType _focusObjectType;
    private TutorialObject _focusObject;
    private bool _isComplete = false;

    private GameObject _finger;
    private UIScrollView _scroll;
    public FingerShowStep(TutorialObjectType focusObjectType)
    {
        _focusObjectType = focusObjectType;
    }

    #region ITutorialStep Members

    public void Begin()
    {
        if (_focusObjectType == TutorialObjectType.Invalid)
        {
            _isComplete = true;
            return;
        }
        _focusObject = TutorialManager.Instance.GetTutorialObject(_focusObjectType);
        _scroll = _focusObject != null ? _focusObject.GetComponent<UIScrollView>() : null;
        if (_scroll == null)
        {
            _isComplete = true;
            return;
        }
        _finger = TutorialPointerHelper.createFinger(_focusObject);
        // Assignment replaces any handler already on onDragStarted rather than adding to it.
        _scroll.onDragStarted = OnTargetScroll;
    }

    public bool IsComplete()
    {
        return _isComplete;
    }

    public void Refresh()
    {

    }

    public void Finish()
    {
        if (_scroll != null)
        {
            // Clearing the callback keeps later drags from reaching this finished step.
            _scroll.onDragStarted = null;
        }
        if (_finger != null)
        {
            Object.Destroy(_finger);
        }
    }

    public void Reset()
    {
        _isComplete = false;
    }

    #endregion

    private void OnTargetScroll()
    {
        _isComplete = true;
    }
}
