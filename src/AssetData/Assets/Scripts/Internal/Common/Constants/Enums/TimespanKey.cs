/// <summary>
/// Time units from second to day, numbered 0 to 3 in declared order.
/// </summary>
public enum TimespanKey
{
    Second,
    Minute,
    Hour,
    Day
}
