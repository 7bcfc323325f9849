/*
 * Hides the given UI types through UIManager while this object exists and restores them when it is
 * destroyed, passing the exception list along both times.
 */
using System.Collections.Generic; using UnityEngine;
using FluxCore;

public class UILocker : MonoBehaviour
{
    private List<UITypes> exceptionUiList = null;
    private bool isInitialized = false;
    private List<UITypes> toHideUiList = null;

    public UILocker Init(List<UITypes> toHideUIs, List<UITypes> exceptionUIs)
    {
        // A second Init logs an error and returns null, keeping the first lists.
        if (isInitialized) { SingletonComponent<LogManager>.Instance.logError("This Locker is already initialized"); return null; }

        // initialize
        isInitialized = true;
        toHideUiList = toHideUIs; exceptionUiList = exceptionUIs;

        // activate
        ManagerBase<UIManager>.Instance.ActivateUI(gameObject, toHideUiList, false, exceptionUiList);
        return this;
    }
    private void OnDestroy() { ManagerBase<UIManager>.Instance.ActivateUI(gameObject, toHideUiList, true, exceptionUiList); }
}
