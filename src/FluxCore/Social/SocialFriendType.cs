namespace FluxCore.Social
{
    /// <summary>
    /// Which of the player's friends on a social network: those who already play the game, or those who can be invited.
    /// </summary>
    public enum SocialFriendType
    {
        Playing,
        Invitable
    }
}
