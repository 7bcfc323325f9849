using System.Collections.Generic;
using System.Xml.Serialization;
using com.calnero.requirements;
using com.calnero.xml;

/// <summary>
/// A room or garden of the house as the Rooms collection defines it. Its unlock price is among its requirements,
/// as PriceCost requirements whose SubType is the currency.
/// </summary>
public class RoomInfo
{
    public int Id;

    public string FileName;

    public int Level;

    public RoomType Type;

    [XmlArray("Requirements"), XmlArrayItem("Requirement")]
    public List<Requirement> Requirements = new List<Requirement>();

    public int GetCashPrice()
    {
        return GetPriceCurrency(CurrencyTypes.Cash).Amount;
    }

    /// <summary>
    /// The price of the room in the given currency (an amount of zero when it has no price in it).
    /// </summary>
    public Currency GetPriceCurrency(CurrencyTypes currencyType)
    {
        var price = Requirements.Find(r => r.Type == RequirementType.PriceCost && r.SubType == (int)currencyType);
        return new Currency(currencyType, price != null ? price.Value : 0);
    }

    /// <summary>
    /// True when the player meets every requirement of the room but its cash price, which is the other way to unlock it.
    /// </summary>
    public bool AreRequirementsMet()
    {
        return Requirements.TrueForAll(r => (r.Type == RequirementType.PriceCost && r.SubType == (int)CurrencyTypes.Cash) || r.CheckRequirement());
    }

    public bool HasCoinCost()
    {
        return GetPriceCurrency(CurrencyTypes.Coin).Amount > 0;
    }

    /// <summary>
    /// True when the room can be unlocked at once by paying cash instead of meeting its requirements.
    /// </summary>
    public bool IsCashUnlockable()
    {
        return GetCashPrice() > 0;
    }
}
