/// <summary>
/// The state of play the GameManager is in: Normal before a room is up, Action while playing in a room,
/// Decoration while the player decorates.
/// </summary>
public enum GameStateKeys
{
    Normal,
    Action,
    Decoration
}
