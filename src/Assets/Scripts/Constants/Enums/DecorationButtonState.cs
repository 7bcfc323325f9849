/// <summary>
/// State of a decoration button in the shop.
/// </summary>
public enum DecorationButtonState
{
    Normal,
    Lock,
    MaxBought
}
