/// <summary>
/// Gender of a character: picks the base body and the wardrobe items a character may wear.
/// </summary>
public enum GenderType
{
    /// <summary>
    /// Male is the value 0, so an unset GenderType field reads as Male.
    /// </summary>
    Male,
    Female
}
