using UnityEngine;

/// <summary>
/// A kind of surprise item (junk, a coin pack…) that turns up in the rooms: one more every SpawnPeriod minutes,
/// up to SpawnLimit in a fully unlocked house; collecting it does ActionParam.
/// </summary>
public class SurpriseItem
{
    public SurpriseItemType Type;

    public int SpawnPeriod;

    public int SpawnLimit;

    public ActionParameter ActionParam;

    /// <summary>
    /// How many of the item the house may hold when the given share of its rooms is unlocked (at least one).
    /// </summary>
    public int GetSpawnLimit(float unlockedRoomRatio)
    {
        return Mathf.Max(1, Mathf.RoundToInt(SpawnLimit * Mathf.Clamp01(unlockedRoomRatio)));
    }
}
