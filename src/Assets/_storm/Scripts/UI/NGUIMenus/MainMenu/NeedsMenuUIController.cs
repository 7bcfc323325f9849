/*
 * Controls the sliding needs panel. It builds one indicator per need into a grid, receives need
 * updates and opens, closes and locks the panel from them. An open panel closes itself after 30
 * seconds unless locked. A non-tick update while the panel is closed opens it and locks it for 5
 * seconds. A need at critical level opens and locks it until Unlock finds no critical needs left,
 * and the button click toggles the panel only when no need is critical.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class NeedsMenuUIController : BaseUI, INeedSubscriber
{
    /// <summary>
    /// Set in Start and cleared in OnDestroy.
    /// </summary>
    public static NeedsMenuUIController Instance;

    public UIGrid needGrid;
    public TweenScale tweenNotify;
    public TweenPosition tweenPosition;

    /// <summary>
    /// While set, Close does nothing, so the panel stays open.
    /// </summary>
    private bool isLocked = false;
    private bool isOpen = false;

    /// <summary>
    /// Both times are in seconds: the auto-unlock delay and how long the panel stays open.
    /// </summary>
    private readonly float lockDuration = 5;
    private readonly float showTime = 30;

    private Coroutine _unlockRoutine;
    private Coroutine closeRoutine;
    private NeedsButtonUI selfButtonUi;

    /// <inheritdoc />
    void Start()
    {
        Instance = this;
        Init();

        selfButtonUi = gameObject.GetComponent<NeedsButtonUI>();

        GameObject needCellPrefab = Resources.Load<GameObject>("Prefabs/Menu/Need/NeedIndicator");
        foreach (string needName in NeedManager.NeedList)
        {
            // Without the prefab no indicators are created, but the grid still repositions.
            if (needCellPrefab == null)
                break;
            GameObject cellGO = NGUITools.AddChild(needGrid.gameObject, needCellPrefab);
            NeedsUI cell = cellGO.GetComponent<NeedsUI>();
            cell.needName = needName;
            cell.ParentController = this;
        }

        needGrid.Reposition();

        // The panel starts closed, so this opens it unless a need is already critical.
        needsMenuButtonClicked();

        foreach (string needName in NeedManager.NeedList)
        {
            ActiveNeed aNeed = ManagerBase<NeedManager>.Instance.GetNeedDetails(needName);
            // Each need goes through NeedRefreshed as a tick with zero delta, so the icon and lock
            // start from current values.
            NeedRefreshed(aNeed, 0, true);
        }
    }

    public void Lock(bool autoUnlock)
    {
        // Locking while already locked does nothing, so neither the timer nor the auto-unlock
        // choice changes.
        if (!isLocked)
        {
            isLocked = true;
            if (autoUnlock)
            {
                StartUnlockRoutine();
            }
        }
    }

    public void needsMenuButtonClicked()
    {
        List<ActiveNeed> criticalNeeds = ManagerBase<NeedManager>.Instance.GetCriticalNeeds();
        // While any need is critical, the click is ignored.
        if (criticalNeeds.Count != 0)
        {
            return;
        }
        if (isOpen)
        {
            Close();
        }
        else
        {
            Open();
        }
    }

    public void Open()
    {
        if (!isOpen)
        {
            isOpen = true;
            tweenPosition.PlayForward();
            StartClosingRoutine(showTime);
        }
    }

    public void Unlock()
    {
        if (isLocked)
        {
            // The panel stays locked while any critical need remains, even when the 5-second timer
            // calls this.
            if (ManagerBase<NeedManager>.Instance.GetCriticalNeeds().Count > 0)
            {
                return;
            }
            isLocked = false;
            // Unlocking restarts the full 30-second close countdown.
            StartClosingRoutine(showTime);
        }
    }

    private void Close()
    {
        if (isLocked)
        {
            return;
        }
        if(isOpen)
        {
            isOpen = false;
            tweenPosition.PlayReverse();
            if(NeedInformationBubbleUI.ActiveBubble != null)
                NeedInformationBubbleUI.ActiveBubble.DestroyBubble();
        }
    }

    private IEnumerator CountDownForClosing(float countDownTimer)
    {
        // The loop also ends when the panel was closed another way; Close then does nothing, since
        // isOpen is false.
        while (countDownTimer > 0 && isOpen)
        {
            countDownTimer -= Time.deltaTime;
            yield return null;
        }
        Close();
    }

    private void StartClosingRoutine(float countDownTimer)
    {
        // Any earlier countdown is stopped, so only one runs at a time.
        if (closeRoutine != null)
        {
            StopCoroutine(closeRoutine);
        }
        closeRoutine = StartCoroutine(CountDownForClosing(countDownTimer));
    }

    private void StartUnlockRoutine()
    {
        if (_unlockRoutine != null)
        {
            StopCoroutine(_unlockRoutine);
        }
        _unlockRoutine = StartCoroutine(UnlockRoutine());
    }

    private IEnumerator UnlockRoutine()
    {
        yield return new WaitForSeconds(lockDuration);
        Unlock();
    }

    public void NeedRefreshed(ActiveNeed aNeed, float delta, bool isTick)
    {
        bool wasLocked = false;

        // E.g. a non-tick change while the panel is closed opens it and locks it for 5 seconds.
        if (!isOpen && !isTick)
        {
            Open();
            Lock(true);
            wasLocked = true;
        }

        bool hasIconChanged = selfButtonUi.ChangeIconState();

        if (!isOpen)
        {
            // While the panel is closed, the notify tween plays on an icon change, a non-tick
            // update or a change of need state.
            if (hasIconChanged || !isTick || aNeed.PreviousNeedState != aNeed.NeedState)
            {
                tweenNotify.ResetToBeginning();
                tweenNotify.PlayForward();
            }
        }

        // A critical need opens the panel and locks it with no timer, so only a later Unlock can
        // release it.
        if (ManagerBase<NeedManager>.Instance.IsNeedInCriticalLevel(aNeed.Id))
        {
            Open();
            Lock(false);
            wasLocked = true;
        }

        // An update that neither opened the panel nor found a critical need tries to unlock;
        // Unlock itself refuses while critical needs remain.
        if (!wasLocked)
        {
            Unlock();
        }
    }

    #region INeedSubscriber implementation

    /// <inheritdoc />
    public void CancelSubscription()
    {
        if (ManagerBase<NeedManager>.IsManagerActive())
        {
            ManagerBase<NeedManager>.Instance.RemoveDelegate(this);
        }
    }

    /// <inheritdoc />
    public void Subscribe()
    {
        ManagerBase<NeedManager>.Instance.AddDelegate(this);
    }

    #endregion

    /// <inheritdoc />
    protected override void OnDestroy()
    {
        Instance = null;
        base.OnDestroy();
    }
}
