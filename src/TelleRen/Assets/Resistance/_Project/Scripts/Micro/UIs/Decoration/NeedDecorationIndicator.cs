/*
 * Shows an icon on a decoration when it can help a currently critical need. Refresh caches the
 * decoration's need parameters with positive impact once, then checks them against NeedManager's
 * critical needs. As a need subscriber, OnCriticalNeedChanged runs the same check on each change.
 * The matching parameter with the highest impact picks the need sprite, and no match hides the
 * icon.
 */
using System.Collections.Generic;
using FluxCore;

public sealed class NeedDecorationIndicatorUI : DecorationItemIndicatorUI, INeedCriticalSubscriber
{
    private List<NeedParameter> _positiveNeedParameters;
    protected override string PrefabPath
    {
        get { return "Prefabs/Menu/Decoration/DecorationIndicator"; }
    }

    public override void Refresh()
    {
        if (_positiveNeedParameters == null)
        {
            // Filled only once, so later changes to the decoration's parameters are not picked up.
            _positiveNeedParameters =
                DecorationController.decorationDetails.GetActionParameter()
                    .NeedParameters.FindAll(n => n.Impact > 0);
        }
        OnCriticalNeedChanged(NeedManager.Instance.GetCriticalNeeds());
    }

    public void CancelSubscription()
    {
        if (NeedManager.IsManagerActive())
        {
            NeedManager.Instance.RemoveDelegate(this);
        }
    }

    /// <summary>
    /// Needs Refresh to have run first, since only Refresh fills _positiveNeedParameters. Only a
    /// strictly greater impact replaces the current pick, so ties keep the first match. With
    /// critical needs A and B and impacts 2 and 5, B's sprite is shown.
    /// </summary>
    public void OnCriticalNeedChanged(List<ActiveNeed> criticalNeeds)
    {
        if (criticalNeeds == null)
        {
            LogManager.Instance.logError("criticalNeeds cannot be null", LogPriority.High,
                "NeedDecorationIndicatorUI", "OnCriticalNeedChanged", null);
            return;
        }
        NeedParameter best = null;
        for (var i = 0; i < criticalNeeds.Count; i++)
        {
            for (var j = 0; j < _positiveNeedParameters.Count; j++)
            {
                if (criticalNeeds[i].Id == _positiveNeedParameters[j].Id)
                {
                    if (best == null)
                    {
                        best = _positiveNeedParameters[j];
                    }
                    else if (best.Impact < _positiveNeedParameters[j].Impact)
                    {
                        best = _positiveNeedParameters[j];
                    }
                }
            }
        }
        if (best == null)
        {
            Hide();
        }
        else
        {
            Show(Util.GetNeedSprite(best.Id));
        }
    }

    public void Subscribe()
    {
        NeedManager.Instance.AddDelegate(this);
    }

}
