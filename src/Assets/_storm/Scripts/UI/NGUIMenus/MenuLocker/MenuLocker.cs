/*
 * Blocks one button while the UI manager reports a menu lock. On lock it stores the button's click
 * delegates and the play tween's enabled flag, then puts a busy-tween delegate in their place. On
 * unlock it restores both.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuLockerUI : BaseUI, IMenuLockSubscriber
{
    public BoxCollider activeCollider;

    private UIButton button;
    private List<EventDelegate> delegates;
    private UIPlayTween playTween;
    private bool playTweenState;

    /// <summary>
    /// Shared by all instances; clicking a locked button plays the busy tween.
    /// </summary>
    private static readonly List<EventDelegate> LockDelegates = new List<EventDelegate>()
    {
        new EventDelegate(TweenHelper.CreateBusyTween)
    };

    // Use this for initialization
    void Start()
    {
        Init();

        // in desgin it can be null
        if (activeCollider == null)
        {
            // Falls back to this object's collider; the button and play tween are read from the
            // collider's object.
            activeCollider = gameObject.GetComponent<BoxCollider>();
        }

        button = activeCollider.GetComponent<UIButton>();
        playTween = activeCollider.GetComponent<UIPlayTween>();
    }

    #region IMenuLockSubscriber implementation

    /// <inheritdoc />
    public void CancelSubscription()
    {
        if (ManagerBase<UIManager>.IsManagerActive())
        {
            ManagerBase<UIManager>.Instance.RemoveDelegate(this);
        }
    }

    /// <inheritdoc />
    public void MenuLockRefreshed(bool isLocked)
    {
        if (isLocked)
        {
            // A stored list means the button is already locked, so repeated lock calls keep the
            // first stored delegates; unlock likewise does nothing when none are stored.
            if(delegates != null)
                return;
            delegates = button.onClick;
            button.onClick = LockDelegates;
            if (playTween != null)
            {
                playTweenState = playTween.enabled;
                playTween.enabled = false;
            }
        }
        else
        {
            if (delegates == null)
                return;
            button.onClick = delegates;
            delegates = null;
            if (playTween != null)
            {
                playTween.enabled = playTweenState;
            }
        }
    }

    /// <inheritdoc />
    public void Subscribe()
    {
        ManagerBase<UIManager>.Instance.AddDelegate(this);
    }

    #endregion
}
