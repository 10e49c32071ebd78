// Stand-in for Unity Purchasing's Product, ProductDefinition and ProductMetadata (store is not rebuilt).
namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id { get; private set; }

        /// <summary>
        /// Keeps only the id, while Unity's ProductDefinition also holds the ProductType and a
        /// store-specific id.
        /// </summary>
        public ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }
        public string localizedTitle { get; private set; }
        public string localizedDescription { get; private set; }
        public decimal localizedPrice { get; private set; }

        /// <summary>
        /// There is no isoCurrencyCode here, unlike Unity's ProductMetadata.
        /// </summary>
        public ProductMetadata(string priceString, string title, string description, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            this.localizedPrice = localizedPrice;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }

        public Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.availableToPurchase = availableToPurchase;
        }
    }
}
