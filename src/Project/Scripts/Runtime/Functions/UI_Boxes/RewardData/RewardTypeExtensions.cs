/*
 * Maps a reward type to its collect sound key and to a scene object found by tag. Only the
 * currency-like types and skills are covered; other types get an empty key or null.
 */
using UnityEngine;

/// <summary>
/// Provides some extension methods for RewardType enum
/// </summary>
public static class RewardTypeExtensions
{
	public static string GetOnCollectSfxKey(this RewardType type)
	{
		// Only six types have a sound; decorations, wardrobe items, tiled items and needs get an
		// empty key.
		switch (type) {
			case RewardType.Coin:
				return "sfx_drop_coin_collect";
			case RewardType.Cash:
				return "sfx_drop_cash_collect";
			case RewardType.Experience:
				return "sfx_drop_xp_collect";
			case RewardType.Energy:
				return "sfx_drop_energy_collect";
			case RewardType.Skill:
				return "sfx_drop_skill_collect";
			case RewardType.Collectible:
				return "sfx_drop_collectibleitem_collect";
		}

		return string.Empty;
	}

	public static GameObject GetRewardTarget(this RewardType type)
	{
		GameObject target = null;

		// Only five types have a target; Collectible and others return null. FindGameObjectWithTag
		// also returns null when no active object has the tag, so callers must handle null.
		switch (type) {
			case RewardType.Coin:
				target = GameObject.FindGameObjectWithTag("PositionCoin");
				break;
			case RewardType.Cash:
				target = GameObject.FindGameObjectWithTag("PositionCash");
				break;
			case RewardType.Experience:
				target = GameObject.FindGameObjectWithTag("PositionExperience");
				break;
			case RewardType.Energy:
				target = GameObject.FindGameObjectWithTag("PositionEnergy");
				break;
			case RewardType.Skill:
				target = GameObject.FindGameObjectWithTag("PositionSkill");
				break;
		}

		return target;
	}
}
