namespace FluxCore
{
    /// <summary>
    /// The kind of a friend in the friend list: a player, or one of the game's own characters.
    /// </summary>
    public enum FriendType
    {
        Player,
        Npc,
        Celebrity
    }
}
