/*
 * Marks a scene or UI object as a tutorial target of a given type and raises one click event for
 * it. Init decides clickability. A UI object with its own UIButton, or a non-UI object with its
 * own TouchReceiver, is hooked directly. Otherwise, if it has more than one such component below
 * it, each one is hooked and given an added TutorialObject of Invalid type, kept in
 * ClickableChildren. Steps attach callbacks with SubscripeClickHandler, and Subscribe registers
 * the object with TutorialManager by its Type.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialObject : SubscriberBase, ISubscriber
{
    public DirectionType FocusDirection;
    public TutorialObjectType Type;

    private bool _IsClickable;
    public bool OneBody;
    private event System.Action ClickHandlers;
    public List<TutorialObject> ClickableChildren;

    void Start()
    {
        Init();
    }
    protected override void Init()
    {
        base.Init();
        if (Extensions.IsUiObject(gameObject))
        {
            UIButton bt = GetComponent<UIButton>();
            if (bt != null)
            {
                _IsClickable = true;
                EventDelegate.Add(bt.onClick, OnObjectClick);
                // With a button of its own, the object's children are not examined.
                return;
            }
            UIButton[] buttons = GetComponentsInChildren<UIButton>();
            // With exactly one child button the object stays unclickable.
            if (buttons.Length > 1)
            {
                _IsClickable = true;
                ClickableChildren = new List<TutorialObject>();
                foreach (UIButton b in buttons)
                {
                    EventDelegate.Add(b.onClick, OnObjectClick);
                    // Unity runs Start on the added component later, so each child also goes
                    // through Init on its own.
                    TutorialObject tt = b.gameObject.AddComponent<TutorialObject>();
                    tt.FocusDirection = FocusDirection;
                    // Invalid, so RegisterTutorialObject will not add these children.
                    tt.Type = TutorialObjectType.Invalid;
                    ClickableChildren.Add(tt);
                }
                return;
            }
        }
        else 
        {
            TouchReceiver tr = GetComponent<TouchReceiver>();
            if (tr != null)
            {
                _IsClickable = true;
                tr.OnClick += OnObjectClick;
                return;
            }
            TouchReceiver[] receivers = GetComponentsInChildren<TouchReceiver>();
            if (receivers.Length > 1)
            {
                // OneBody is set only on this non-UI branch.
                OneBody = true;
                _IsClickable = true;
                ClickableChildren = new List<TutorialObject>();
                foreach (TouchReceiver t in receivers)
                {
                    t.OnClick += OnObjectClick;
                    TutorialObject tt = t.gameObject.AddComponent<TutorialObject>();
                    tt.FocusDirection = FocusDirection;
                    tt.Type = TutorialObjectType.Invalid;
                    ClickableChildren.Add(tt);
                }
                return;
            }
        }
    }

    #region ISubscriber Members

    public void CancelSubscription()
    {
        // Only unregisters while the manager is active.
        if (TutorialManager.IsManagerActive())
        {
            TutorialManager.Instance.UnregisterTutorialObject(this);
        }
    }

    public void Subscribe()
    {
        TutorialManager.Instance.RegisterTutorialObject(this);
    }
    #endregion

    public bool IsClickable()
    {
        return _IsClickable;
    }

    public void SubscripeClickHandler(System.Action callback)
    {
        if (callback != null)
        {
            ClickHandlers += callback;
        }
    }

    public void UnsubscripeClickHandler(System.Action callback)
    {
        if (callback != null)
        {
            ClickHandlers -= callback;
        }
    }

    private void OnObjectClick()
    {
        // ClickHandlers is null when no step has subscribed.
        if (ClickHandlers != null)
        {
            ClickHandlers();
        }
    }
}
