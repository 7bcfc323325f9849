/// <summary>
/// Told by the NeedManager each time a need's value changes: delta is the change, isTick is true when the need fell with time.
/// </summary>
public interface INeedSubscriber : ISubscriber
{
    void NeedRefreshed(ActiveNeed aNeed, float delta, bool isTick);
}
