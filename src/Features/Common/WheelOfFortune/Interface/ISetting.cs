/*
 * Describes one wheel configuration: its background set, its free-spin limits and periods, the
 * paid spin price and the reward slices.
 */
namespace MiniGames.WheelOfFortune
{
    using System.Collections.Generic;

    public interface ISetting
    {
        int backgroundSetId { get; }
        int maxFreeSpin { get; }
        int freeSpinPeriod { get; }
        int maxFreeSpinPeriod { get; }
        object spinPrice { get; }
        List<ISpinReward> spinRewards { get; }
    }
}
