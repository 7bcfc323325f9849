/*
 * Tutorial step that points an arrow at the object found for its focus type and waits for a click
 * on it. Begin looks the object up, creates the arrow and subscribes to clicks. Finish then
 * unsubscribes and destroys the arrow.
 */
using UnityEngine;

/// <summary>
/// A non-halting step. Shows an arrow pointing at the focus object; complete when the object is clicked,
/// or at once when there is no clickable object to point at.
/// </summary>
internal class ArrowShowStep : ITutorialStep
{
    private TutorialObjectType _focusObjectType;
    private TutorialObject _focusObject;
    private bool _isComplete = false;

    private GameObject _arrow;

    public ArrowShowStep(TutorialObjectType focusObjectType)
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
        if (_focusObject == null)
        {
            _isComplete = true;
            return;
        }
        _arrow = TutorialPointerHelper.createArrow(_focusObject);
        // A non-clickable object keeps its arrow but completes at once, since no click could ever
        // complete it.
        if (_focusObject.IsClickable())
        {
            _focusObject.SubscripeClickHandler(OnTargetClick);
        }
        else
        {
            _isComplete = true;
        }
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
        // IsClickable is checked again because Begin subscribed only when the object was
        // clickable.
        if (_focusObject != null && _focusObject.IsClickable())
        {
            _focusObject.UnsubscripeClickHandler(OnTargetClick);
        }
        if (_arrow != null)
        {
            Object.Destroy(_arrow);
        }
    }

    /// <summary>
    /// Only the completion flag is cleared; the arrow and any subscription stay until Finish.
    /// </summary>
    public void Reset()
    {
        _isComplete = false;
    }

    #endregion

    private void OnTargetClick()
    {
        _isComplete = true;
    }
}
