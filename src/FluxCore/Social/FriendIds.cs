namespace FluxCore.Social
{
    /// <summary>
    /// The game knows a friend as "playerId.appId"; the server knows the player by the player id alone.
    /// </summary>
    internal static class FriendIds
    {
        public static string ToFriendId(string id)
        {
            if (string.IsNullOrEmpty(id) || id.Contains("."))
            {
                return id;
            }
            return id + "." + SingletonComponent<FluxManager>.Instance.client.config.appId;
        }

        public static string ToPlayerId(string id)
        {
            return string.IsNullOrEmpty(id) ? id : id.Split('.')[0];
        }
    }
}
