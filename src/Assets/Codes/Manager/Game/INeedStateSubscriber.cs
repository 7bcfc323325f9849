/// <summary>
/// Told by the NeedManager when a need moves to another state (critical, normal, happy…).
/// </summary>
public interface INeedStateSubscriber
{
    void OnNeedStateChanged(ActiveNeed need);
}
