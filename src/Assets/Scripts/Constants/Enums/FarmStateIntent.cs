/// <summary>
/// The farm state an input asks to move to.
/// </summary>
public enum FarmStateIntent
{
    /// <summary>
    /// None is the value 0: an input that asks for no change of state.
    /// </summary>
    None,
    DefaultState,
    SeedSelection
}
