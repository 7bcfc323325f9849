using Core.Model;

namespace FluxCore
{
    /// <summary>
    /// The game's side of a purchase: what is given and shown when the store answers that a package was paid, or not.
    /// </summary>
    public interface IPaymentHandler
    {
        void OnPaymentSuccess(Package package);

        void OnPaymentFailed(Package package);
    }
}
