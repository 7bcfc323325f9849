/// <summary>
/// The part of the character's body a body part item replaces.
/// </summary>
public enum BodyPartType
{
    /// <summary>
    /// Skin is the value 0, so an unset BodyPartType field reads as Skin.
    /// </summary>
    Skin,
    Hair,
    Brow,
    Eye,
    Eyelash,
    Ear,
    Nose,
    Mouth,
    Lip,
    FacialHair
}
