/// <summary>
/// What a BoosterOfferPopUp offers boosters for: the player's energy, or needs that have run low.
/// </summary>
public enum BoosterOfferType
{
    Energy,
    Need
}
