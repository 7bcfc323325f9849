using System.Collections.Generic;

/// <summary>
/// The player's needs with their current values.
/// </summary>
public class ActiveNeedCollection
{
    public List<ActiveNeed> NeedList = new List<ActiveNeed>();

    /// <summary>
    /// True when every need holds valid data (a need id and a value not below zero), so it may be saved.
    /// </summary>
    public bool CheckXml()
    {
        return NeedList.TrueForAll(n => n.CheckXml());
    }
}
