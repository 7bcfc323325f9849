using System.Collections;
using System.Collections.Generic;
using com.calnero.xml;
using FluxCore;
using FluxCore.DataGenerator;

/// <summary>
/// The player's currencies: coins and cash, kept in the player data document "Common". Pays prices (a price the
/// player can't afford is refused and the balance stays as it was), credits rewards, converts a price into another
/// unit, and tells its subscribers of every change.
/// </summary>
public class InventoryManager : ManagerBase<InventoryManager>
{
    private const string CommonDataKey = "Common";

    // How many coins one cash is worth when a price is converted.
    public int coinsPerCash = 100;

    private FluxCommonData commonData;
    private readonly List<IInventorySubscriber> subscribers = new List<IInventorySubscriber>();

    public int Coin
    {
        get { return GetCurrentCurrency(CurrencyTypes.Coin); }
    }

    private void Start()
    {
        Init();
    }

    public override IEnumerator InitializeManager()
    {
        yield return DataManager.WaitForActivation();
        commonData = SingletonComponent<DataManager>.Instance.GetFluxData<FluxCommonData>(CommonDataKey);
        SetManagerReady();
    }

    public override void Save()
    {
        if (commonData != null)
        {
            SingletonComponent<DataManager>.Instance.SyncFluxData(CommonDataKey, commonData, sendToServerImmediately);
        }
    }

    public void AddDelegate(IInventorySubscriber subscriber)
    {
        if (!subscribers.Contains(subscriber))
        {
            subscribers.Add(subscriber);
        }
    }

    public void RemoveDelegate(IInventorySubscriber subscriber)
    {
        subscribers.Remove(subscriber);
    }

    public int GetCurrentCurrency(CurrencyTypes currencyType)
    {
        if (commonData == null)
        {
            return 0;
        }
        switch (currencyType)
        {
            case CurrencyTypes.Coin:
                return commonData.Coin;
            case CurrencyTypes.Cash:
                return commonData.Diamond;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Whether the player can afford the amount. When not and warnIfShort, the shortage is logged for the screens.
    /// </summary>
    public bool CheckCurrency(CurrencyTypes currencyType, int amount, bool warnIfShort = false)
    {
        bool enough = GetCurrentCurrency(currencyType) >= amount;
        if (!enough && warnIfShort)
        {
            SingletonComponent<LogManager>.Instance.logWarning("Not enough " + currencyType + ": " + amount + " asked, " + GetCurrentCurrency(currencyType) + " owned", LogPriority.Normal, "InventoryManager", "CheckCurrency");
        }
        return enough;
    }

    public bool CheckCurrency(Currency price, bool warnIfShort = false)
    {
        return price == null || CheckCurrency(price.CurrencyType, price.Amount, warnIfShort);
    }

    /// <summary>
    /// The price in another unit: coins and cash at coinsPerCash, and a price's home value or style points at its
    /// worth in coins.
    /// </summary>
    public Currency ConvertCurrency(Currency price, CurrencyTypes targetType)
    {
        if (price == null)
        {
            return new Currency(targetType, 0);
        }

        int coins = price.CurrencyType == CurrencyTypes.Cash ? price.Amount * coinsPerCash : price.Amount;
        int amount = targetType == CurrencyTypes.Cash ? coins / coinsPerCash : coins;
        if (price.CurrencyType == targetType)
        {
            amount = price.Amount;
        }
        return new Currency(targetType, amount);
    }

    public void IncreaseInventoryItem(CurrencyTypes currencyType, int amount, int reasonId, int reasonItemId = 0)
    {
        if (amount < 0 || !IsCurrency(currencyType))
        {
            SingletonComponent<LogManager>.Instance.logError("Can't add " + amount + " " + currencyType, LogPriority.HIGH, "InventoryManager", "IncreaseInventoryItem");
            return;
        }
        ChangeCurrency(currencyType, amount, reasonId, reasonItemId);
    }

    /// <summary>
    /// Takes the amount from the player's balance; refused (false, balance unchanged) when the player can't afford it.
    /// </summary>
    public bool DecreaseInventoryItem(CurrencyTypes currencyType, int amount, int reasonId, int reasonItemId = 0)
    {
        if (amount < 0 || !IsCurrency(currencyType))
        {
            SingletonComponent<LogManager>.Instance.logError("Can't take " + amount + " " + currencyType, LogPriority.HIGH, "InventoryManager", "DecreaseInventoryItem");
            return false;
        }
        if (!CheckCurrency(currencyType, amount, true))
        {
            return false;
        }
        ChangeCurrency(currencyType, -amount, reasonId, reasonItemId);
        return true;
    }

    public bool DecreaseInventoryItem(Currency price, int reasonId = 0, int reference = 0)
    {
        return price != null && DecreaseInventoryItem(price.CurrencyType, price.Amount, reasonId, reference);
    }

    private static bool IsCurrency(CurrencyTypes currencyType)
    {
        return currencyType == CurrencyTypes.Coin || currencyType == CurrencyTypes.Cash;
    }

    private void ChangeCurrency(CurrencyTypes currencyType, int change, int reasonId, int reasonItemId)
    {
        if (commonData == null)
        {
            SingletonComponent<LogManager>.Instance.logError("Inventory is not loaded yet", LogPriority.HIGH, "InventoryManager", "ChangeCurrency");
            return;
        }

        int oldValue = GetCurrentCurrency(currencyType);
        int newValue = oldValue + change;
        if (currencyType == CurrencyTypes.Coin)
        {
            commonData.Coin = newValue;
        }
        else
        {
            commonData.Diamond = newValue;
        }
        SingletonComponent<LogManager>.Instance.log(currencyType + " " + oldValue + " -> " + newValue + " (reason " + reasonId + ", item " + reasonItemId + ")", LogPriority.Low, "InventoryManager", "ChangeCurrency");
        Save();

        foreach (IInventorySubscriber subscriber in subscribers.ToArray())
        {
            subscriber.InventoryRefreshed(currencyType, oldValue, newValue);
        }
    }
}
