/*
 * Sells the chip packs listed in the inapp config through Unity IAP. Initialize registers each
 * configured id as a consumable product, and the store later hands its controller to
 * OnInitialized. When a purchase succeeds, ProcessPurchase grants the pack's chips, a chips gift
 * and a stat, saves, and closes the waiting UI. Failures, including buying before the store is
 * ready, end in OnPurchaseFailed, which hides the spinner and shows a message.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using LocalizedString;

public class InappController : IStoreListener
{
    /// <summary>
    /// Null until the store reports it is initialized; GetProduct returns null until then.
    /// </summary>
    private IStoreController controller;

    public void Initialize()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (JSONObject inapp in Singleton<GameContext>.Instance.Config.GetInappConfig().list)
        {
            builder.AddProduct(inapp["id"].str, ProductType.Consumable);
        }
        // Initialization is asynchronous: the store answers through OnInitialized or
        // OnInitializeFailed on this listener.
        UnityPurchasing.Initialize(this, builder);
    }

    public Product GetProduct(string id)
    {
        if (controller == null)
        {
            return null;
        }
        // WithID gives null for an id the store does not know, which BuyProductID treats as
        // unavailable.
        return controller.products.WithID(id);
    }

    public void BuyProductID(string id)
    {
        Product product = GetProduct(id);
        if (product == null)
        {
            // Routed through the same failure handler the store uses, with a null product, so the
            // log reads "unknown product".
            OnPurchaseFailed(null, PurchaseFailureReason.PurchasingUnavailable);
            return;
        }
        controller.InitiatePurchase(product);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogWarning("Store initialization failed: " + error);
    }

    /// <summary>
    /// The store calls this only for a paid purchase: the chips are granted here and nowhere else.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        var context = Singleton<GameContext>.Instance;
        string id = e.purchasedProduct.definition.id;
        // An id missing from the config yields 0 chips, so the purchase still completes with
        // nothing granted.
        int chips = GetChipsAmount(id);

        Player player = context.Player;
        player.AddChips(chips);
        player.infoStats.numChipsInappsBought.Increment(id);
        // Same gift as the editor path in IAPConfirmationPopup: 5% of the pack.
        player.gf.SetUnsentChipsGift(Mathf.RoundToInt(chips * 0.05f));
        player.SaveState();

        context.ui.spinner.SetActive(false);
        context.ui.Refresh();
        PopupController.main.Pop();
        // Complete tells the store the purchase is delivered, so it is not passed to
        // ProcessPurchase again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase failed: " + (product != null ? product.definition.id : "unknown product") + ", " + reason);
        Singleton<GameContext>.Instance.ui.spinner.SetActive(false);
        Singleton<GameContext>.Instance.ui.ShowMessage("Purchase failed".T("PURCHASE_FAILED"));
    }

    private int GetChipsAmount(string id)
    {
        foreach (JSONObject inapp in Singleton<GameContext>.Instance.Config.GetInappConfig().list)
        {
            if (inapp["id"].str == id)
            {
                // The config keeps the amount as a string; a non-numeric value makes int.Parse
                // throw.
                return int.Parse(inapp["amount"].str);
            }
        }
        return 0;
    }
}
