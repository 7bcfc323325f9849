/// <summary>
/// The currencies an item's price is given in, and the units a price converts into (InventoryManager.ConvertCurrency).
/// The screens of the game name the same currency under several names; those names share its value.
/// </summary>
public enum CurrencyTypes
{
    /// <summary>The soft currency the player earns in play.</summary>
    Coin = 0,
    /// <summary>The hard currency the player buys.</summary>
    Cash = 1,
    /// <summary>The value a decoration adds to the player's home (ScoreType.DecorationValue).</summary>
    HomeValue = 2,
    /// <summary>The style points an outfit adds to the character (ScoreType.StylePoint).</summary>
    StylePoint = 3,

    coin = Coin,
    Gold = Coin,
    GOLD = Coin,
    SoftCurrency = Coin,
    SOFT_CURRENCT = Coin,
    SD = Coin,

    CASH = Cash,
    Gem = Cash,
    GEM = Cash,
    HardCurrency = Cash,
    HARD_CURRENCY = Cash,
    HD = Cash,
    Tk = Cash,
    star = Cash,
    Funbucks = Cash,

    Home = HomeValue,
    OutFit = StylePoint,
    Kudos = StylePoint
}
