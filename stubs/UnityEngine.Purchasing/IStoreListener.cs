// Stand-in for Unity Purchasing's IStoreListener, IStoreController and IExtensionProvider (store is not rebuilt).
namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    /// <summary>
    /// Empty in this stub; Unity's IExtensionProvider offers GetExtension&lt;T&gt;() for
    /// store-specific extensions.
    /// </summary>
    public interface IExtensionProvider
    {
    }
}
