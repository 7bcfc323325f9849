using System.Collections;
using System.Collections.Generic;
using Billing;
using com.calnero.managers;
using Core.Model;
using FluxCore.DataGenerator;

namespace FluxCore
{
    /// <summary>
    /// Sells the store's packages (PaymentPackages collection) for real money: a purchase is requested from the app
    /// store, and its answer goes to the paymentHandler, which gives and shows what was bought, or that it failed.
    /// A paid purchase is counted in the player's data (Common.TotalPayment). One purchase at a time.
    /// </summary>
    public class FluxPaymentManager : BaseManager<FluxPaymentManager>
    {
        public IPaymentHandler paymentHandler;

        private List<Package> packages = new List<Package>();
        private bool isPurchasing;

        protected override IEnumerator InitializeManager()
        {
            ReadCollection<PackageCollection>("PaymentPackages", collection =>
            {
                if (collection != null)
                {
                    packages = collection.Packages;
                }
            });
            yield return new UnityEngine.WaitWhile(IsWaitingAnyAsset);
            SetManagerReady();
        }

        public List<Package> GetPackages(PaymentPackageType type)
        {
            return packages.FindAll(p => p.Type == type);
        }

        public bool Purchase(string packageId)
        {
            Package package = packages.Find(p => p.Id == packageId);
            if (!IsReady() || package == null || isPurchasing)
            {
                SingletonComponent<LogManager>.Instance.logWarning("Purchase of " + packageId + " refused", LogPriority.Status, "FluxPaymentManager", "Purchase");
                return false;
            }

            isPurchasing = true;
            AppStore.RequestPurchase(package.ProductId, answer =>
            {
                isPurchasing = false;
                SingletonComponent<LogManager>.Instance.log("Purchase of " + packageId + ": " + answer, LogPriority.Status, "FluxPaymentManager", "Purchase");
                if (answer == PurchaseAnswer.Paid)
                {
                    FluxCommonData commonData = SingletonComponent<DataManager>.Instance.GetFluxData<FluxCommonData>("Common");
                    commonData.TotalPayment++;
                    SingletonComponent<DataManager>.Instance.SyncFluxData("Common", commonData);
                    if (paymentHandler != null)
                    {
                        paymentHandler.OnPaymentSuccess(package);
                    }
                }
                else if (paymentHandler != null)
                {
                    paymentHandler.OnPaymentFailed(package);
                }
            });
            return true;
        }
    }
}
