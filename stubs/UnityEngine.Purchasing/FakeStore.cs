// Stand-in for the platform store behind Unity Purchasing: its catalog is the game's in-app config; every purchase is declined unless a test sets paid.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Purchasing
{
    public class FakeStore : IStoreController, IExtensionProvider
    {
        // Only a test may switch this on; the game never does, so purchases stay unpaid. Each store (each game
        // start) begins unpaid, so a test's setting does not carry over into the next test's game.
        public static bool paid;

        private const string CATALOG_PATH = "Data/config";

        private readonly IStoreListener listener;

        public ProductCollection products { get; private set; }

        public FakeStore(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            paid = false;

            var catalog = new Dictionary<string, JSONObject>();
            var textAsset = Resources.Load<TextAsset>(CATALOG_PATH);
            if (textAsset != null)
            {
                var inapps = new JSONObject(textAsset.text)["inapps"];
                if (inapps != null)
                {
                    foreach (JSONObject entry in inapps.list)
                    {
                        catalog[entry["id"].str] = entry;
                    }
                }
            }

            var found = new List<Product>();
            foreach (ProductDefinition definition in definitions)
            {
                JSONObject entry;
                if (catalog.TryGetValue(definition.id, out entry))
                {
                    decimal price = decimal.Parse(entry["price"].str, CultureInfo.InvariantCulture);
                    var metadata = new ProductMetadata("$" + price.ToString("0.00", CultureInfo.InvariantCulture),
                        entry["title"].str, entry["description"].str, price);
                    found.Add(new Product(definition, metadata, true));
                }
            }
            products = new ProductCollection(found.ToArray());
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null || !product.availableToPurchase)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (!paid)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }
}
