/// <summary>
/// A farm entity that tells the state a new instance of it starts in.
/// </summary>
public interface ICanProvideDefaultState
{
    string DefaultState { get; }
}
