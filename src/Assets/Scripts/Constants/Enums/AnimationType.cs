/// <summary>
/// Whose animation an action plays: the player's character or the friend's.
/// </summary>
public enum AnimationType
{
    /// <summary>
    /// MainCharacter is the value 0, so an unset AnimationType field means the player's character.
    /// </summary>
    MainCharacter,
    FriendCharacter
}
