using Core.Model;
using FluxCore;
using com.calnero.xml;

/// <summary>
/// The game's side of a store purchase: a paid package credits its currency (coins for a coin pack, cash for a gem
/// pack) and shows the PaymentSuccessPopUp; a purchase the store did not pay credits nothing and shows the
/// PaymentFailedPopUp.
/// </summary>
public class PaymentHandler : IPaymentHandler
{
    // Reason logged with the currency a purchase credits.
    private const int PurchaseReasonId = 501010;

    public void OnPaymentSuccess(Package package)
    {
        CurrencyTypes currencyType = package.Type == PaymentPackageType.GemPack ? CurrencyTypes.Cash : CurrencyTypes.Coin;
        foreach (PackageItem item in package.items)
        {
            ManagerBase<InventoryManager>.Instance.IncreaseInventoryItem(currencyType, item.amount, PurchaseReasonId);
        }

        PaymentSuccessPopUp.Create(package, new SpritePath
        {
            AtlasName = "BankPopUp",
            SpriteName = package.Id
        });
    }

    public void OnPaymentFailed(Package package)
    {
        SingletonComponent<LogManager>.Instance.logWarning("Purchase of " + package.Id + " was not paid, nothing credited", LogPriority.Status, "PaymentHandler", "OnPaymentFailed");
        PaymentFailedPopUp.Create();
    }
}
