/// <summary>
/// The slot of the character a dress is worn on.
/// </summary>
public enum DressType
{
    /// <summary>
    /// Hat is the value 0, so an unset DressType field reads as Hat.
    /// </summary>
    Hat,
    Glasses,
    Body,
    Leg,
    Foot
}
