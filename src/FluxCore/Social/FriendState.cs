namespace FluxCore.Social
{
    /// <summary>
    /// Where a friendship stands. Friends are added accepted: the game has no friend requests to answer.
    /// </summary>
    public enum FriendState
    {
        Accepted
    }
}
