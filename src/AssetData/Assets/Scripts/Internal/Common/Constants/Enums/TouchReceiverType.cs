/// <summary>
/// Two kinds of touch target: decorations or the character.
/// </summary>
public enum TouchReceiverType
{
    Decorations,
    Character
}
