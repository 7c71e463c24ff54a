// Stand-in for Unity IAP (billing): only the types the store listener names; nothing can be bought.
namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable }

    public interface IStoreController { }
    public interface IExtensionProvider { }
    public class Product { }
    public class PurchaseEventArgs { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }
}
