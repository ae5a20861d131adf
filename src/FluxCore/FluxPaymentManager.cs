using com.calnero.managers;
using Zenject;

namespace FluxCore
{
    /// <summary>
    /// Holds the game's payment handler for store purchases; nothing is bought without a store, so it
    /// is ready at once.
    /// </summary>
    public class FluxPaymentManager : BaseManager<FluxPaymentManager>
    {
        [Inject] private IPaymentHandler _paymentHandler;

        protected override bool IsUseAssetLoader
        {
            get { return false; }
        }
    }
}
