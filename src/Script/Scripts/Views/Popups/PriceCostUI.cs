using com.calnero.xml;

/// <summary>
/// A price in a list of prerequisites (TranslationPrefix + the currency, with [[Amount]]), met once the player can
/// pay it; it checks again when that currency's balance changes.
/// </summary>
public class PriceCostUI : PrerequisiteUI
{
    public Currency currencyCost;

    protected override bool HasPrerequisite
    {
        get { return currencyCost != null; }
    }

    protected override bool IsMet
    {
        get { return currencyCost != null && ManagerBase<InventoryManager>.Instance.CheckCurrency(currencyCost); }
    }

    protected override string Kind
    {
        get { return currencyCost.CurrencyType.ToString(); }
    }

    protected override string ValueName
    {
        get { return "Amount"; }
    }

    protected override int Value
    {
        get { return currencyCost.Amount; }
    }

    protected override SpritePath Thumbnail
    {
        get { return currencyCost.CurrencyType.GetSprite(); }
    }

    public override void InventoryRefreshed(CurrencyTypes currencyType, int oldValue, int newValue)
    {
        if (currencyCost != null && currencyType == currencyCost.CurrencyType)
        {
            Refresh();
        }
    }
}
