/// <summary>
/// The player's energy: spent by actions and mini-games, refilled over time up to MaxValue.
/// </summary>
public class Energy : ScoreBase
{
    public int MaxValue;

    public Energy(int currentValue, int maxValue) : base(ScoreType.Energy, currentValue)
    {
        MaxValue = maxValue;
    }

    public bool IsFull()
    {
        return CurrentValue >= MaxValue;
    }

    public bool CheckEnergyRequirement(int energyCost)
    {
        return CurrentValue >= energyCost;
    }
}
