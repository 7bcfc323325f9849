/// <summary>
/// The state of play the GameManager is in: Normal (also named Action) while playing in a room, Decoration while
/// the player decorates.
/// </summary>
public enum GameStateKeys
{
    Normal,
    Action = Normal,
    Decoration
}
