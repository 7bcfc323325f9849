/// <summary>
/// State of a decoration button in the shop, in the order of the button's conditional groups.
/// </summary>
public enum DecorationButtonState
{
    Normal,
    MaxBought,
    Lock
}
