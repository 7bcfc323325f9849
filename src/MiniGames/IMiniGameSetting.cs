using System.Collections.Generic;

/// <summary>
/// The host game's part of a mini-game's settings: what a round costs, the rewards by score and the skill it trains.
/// </summary>
public interface IMiniGameSetting
{
    List<MiniGameReward> MiniGameRewards { get; }
    /// <summary>
    /// A game that trains no skill returns SkillType.NONE, as the wheel's settings do.
    /// </summary>
    SkillType MiniGameSkill { get; }
    PlayCost PlayCost { get; }
}
