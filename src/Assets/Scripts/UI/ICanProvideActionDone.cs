/// <summary>
/// A component that fires OnActionDoneCallback once its action (a wait, a fall…) is over.
/// </summary>
public interface ICanProvideActionDone
{
    event System.Action OnActionDoneCallback;
}
