using System.Collections.Generic;

/// <summary>
/// A list of need parameters applied together (an action's, a mini-game's play cost).
/// </summary>
public static class NeedParameterExtensions
{
    /// <summary>
    /// Adds each parameter's impact to its need: a positive impact raises the need, a negative one lowers it.
    /// </summary>
    public static void AffectNeeds(this List<NeedParameter> needParameters, int reasonId = 0, int reasonItemId = 0)
    {
        foreach (NeedParameter needParameter in needParameters)
        {
            if (needParameter.Impact > 0)
            {
                ManagerBase<NeedManager>.Instance.IncreaseNeed(needParameter.Id, needParameter.Impact, reasonId, reasonItemId);
            }
            else if (needParameter.Impact < 0)
            {
                ManagerBase<NeedManager>.Instance.DecreaseNeed(needParameter.Id, -needParameter.Impact, reasonId, reasonItemId);
            }
        }
    }
}
