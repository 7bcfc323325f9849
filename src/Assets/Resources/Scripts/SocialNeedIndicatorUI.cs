/*
 * Shows the target indicator whenever the Social need appears in NeedManager's critical list and
 * hides it otherwise.
 */
using System.Collections.Generic;

using FluxCore;

using UnityEngine;

public class SocialNeedIndicatorUI : SubscriberBase, INeedCriticalSubscriber
{
    [SerializeField]
    private GameObject _targetIndicator;

    private ActiveNeed socialNeed;

    #region Monobehaviour Methods

    protected void Start()
    {
        socialNeed = NeedManager.Instance.GetNeedDetails("Social");
        // Without a Social need or an indicator, Init is skipped and the indicator is left
        // untouched.
        if (socialNeed == null || _targetIndicator == null)
        {
            return;
        }

        Init();
        // Applies the current critical list right away instead of waiting for the next change.
        OnCriticalNeedChanged(NeedManager.Instance.GetCriticalNeeds());
    }

    #endregion

    #region NeedCriticalSubscriber members

    public void CancelSubscription()
    {
        if (NeedManager.IsManagerActive())
        {
            NeedManager.Instance.RemoveDelegate(this);
        }
    }

    public void OnCriticalNeedChanged(List<ActiveNeed> criticalNeeds)
    {
        if (criticalNeeds == null)
        {
            LogManager.Instance.logError("criticalNeeds cannot be null");
            return;
        }

        ActiveNeed need = criticalNeeds.Find(c => c.Id == socialNeed.Id);
        _targetIndicator.SetActive(need != null);
    }

    public void Subscribe()
    {
        // Subscribing is skipped while NeedManager.IsManagerActive returns false.
        if (NeedManager.IsManagerActive())
        {
            NeedManager.Instance.AddDelegate(this);
        }
    }

    #endregion
}
