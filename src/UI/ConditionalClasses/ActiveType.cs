/// <summary>
/// The states of a ConditionalButtonUI that is either usable or not (its conditional groups in this order).
/// </summary>
public static class ActiveType
{
    public const int NOT_ACTIVE = 0;
    public const int ACTIVE = 1;
}
