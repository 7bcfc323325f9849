/// <summary>
/// A state of the farm's input handling: it turns an input into the next state.
/// </summary>
public interface IFarmState
{
    IFarmState processInput(FarmStateInput farmStateInput);

    IUserIntractable getDefaultUserIntractable();
}
