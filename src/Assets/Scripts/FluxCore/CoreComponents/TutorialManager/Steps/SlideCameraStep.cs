/*
 * Waits until the main camera has been scrolled a set distance, with a sliding finger over the
 * focus object. Begin subscribes to the camera's CameraScrollController, switches NGUI off and
 * blocks character and decoration touch receivers, while CameraPositionChanged adds up movement.
 * Finish undoes each of these, tweens the camera to the centre position and destroys the focus
 * object.
 */
using UnityEngine;

/// <summary>
/// A non-halting step. Waits until the camera has been slid.
/// </summary>
internal class SlideCameraStep : ITutorialStep, ICameraSubscriber
{
    private GameObject arrow;
    private TutorialObject focusItem;
    private TutorialObjectType FocusObject;
    private bool _isComplete = false;
    private CameraScrollController scrollComp;
    private UILabel label;
    /// <summary>
    /// Total distance the camera has moved, summed from the length of each delta.
    /// </summary>
    float slideLength = 0f;

    public SlideCameraStep(TutorialObjectType focusUIObject)
    {
        FocusObject = focusUIObject;
    }

    #region ITutorialStep Members

    public void Begin()
    {
        scrollComp = Camera.main.GetComponent<CameraScrollController>();
        focusItem = TutorialManager.Instance.GetTutorialObject(FocusObject);
        if (focusItem != null)
        {
            GameObject fingerGo = Extensions.AddChild(UIAnchor.Side.Center, "Prefabs/Menu/SlidingFinger");
            UIFollowTarget fin = NGUITools.AddMissingComponent<UIFollowTarget>(fingerGo);
            fin.target = focusItem.transform;
            arrow = fingerGo;
            // Takes the first UILabel below the focus object, active or not; it is shown for the
            // step and hidden in Finish.
            label = focusItem.GetComponentsInChildren<UILabel>(true)[0];
            label.gameObject.SetActive(true);
        }
        // Without a CameraScrollController on the main camera, Subscribe adds nothing and no
        // movement is ever reported.
        this.Subscribe();
        Util.ChangeNguiActiveState(false);
        TouchManager.Instance.DisableTouchReceivers(new System.Collections.Generic.List<TouchReceiverType>() { TouchReceiverType.Character, TouchReceiverType.Decorations });
    }

    public void Finish()
    {
        GameObject.Destroy(arrow);
        Util.ChangeNguiActiveState(true);
        TouchManager.Instance.EnableTouchReceivers(new System.Collections.Generic.List<TouchReceiverType>() { TouchReceiverType.Character, TouchReceiverType.Decorations });
        if (label != null)
            label.gameObject.SetActive(false);
        scrollComp.TweenToPosition(scrollComp.transform.position, CameraScrollController.ScreenPosition.Center);
        CancelSubscription();
        GameObject.Destroy(focusItem);
    }

    #endregion

    #region ICameraSubscriber Members

    public void CameraPositionChanged(Vector3 deltaPosition)
    {
        slideLength += deltaPosition.magnitude;
        // Movement is summed as lengths, so back-and-forth motion counts too. Deltas of 0.8, 0.8
        // and 0.5 reach 2.1 and complete the step on the third call.
        if (slideLength > 2.0f)
        {
            _isComplete = true;
        }
    }

    public void CancelSubscription()
    {
        scrollComp.RemoveDelegate(this);
    }

    #endregion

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
    #region ISubscriber Members

    public void Subscribe()
    {
        if (scrollComp != null)
        {
            scrollComp.AddDelegate(this);
        }
    }

    #endregion
}
