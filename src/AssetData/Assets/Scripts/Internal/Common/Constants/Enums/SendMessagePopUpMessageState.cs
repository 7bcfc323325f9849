/// <summary>
/// Marks a message in the send-message popup as the player's own or a friend's.
/// </summary>
public enum SendMessagePopUpMessageState
{
    MyMessage,
    FriendMessage
}
