using System.Collections.Generic;

/// <summary>
/// A reward that can be drawn at random: its weight for each kind of draw (e.g. a free or a paid spin).
/// </summary>
public interface IWeightedReward<T>
{
    Dictionary<T, int> weights { get; }
}
