using System.Collections.Generic;

/// <summary>
/// Told by the NeedManager when the list of needs at the critical level changes.
/// </summary>
public interface INeedCriticalSubscriber : ISubscriber
{
    void OnCriticalNeedChanged(List<ActiveNeed> criticalNeeds);
}
