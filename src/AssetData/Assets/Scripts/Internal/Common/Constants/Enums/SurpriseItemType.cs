/// <summary>
/// Surprise item kinds; Invalid is 0, the value of any unset field.
/// </summary>
public enum SurpriseItemType
{
    Invalid = 0,
    Junk = 1,
    CoinPack = 2,
    GemPack = 3,
    MysteryGift = 4
}
