/// <summary>
/// Type of Npc interaction
/// </summary>
public enum NpcType
{
    /// <summary>
    /// None is pinned to 0 and the rest count up from it, so Dummy is 4.
    /// </summary>
    None = 0,
    Friend,
    Craftsman,
    Stranger,
    Dummy
}
