// Stand-in for Unity Purchasing's ProductCollection: the store's products, looked up by id.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductCollection
    {
        public Product[] all { get; private set; }

        public ProductCollection(Product[] products)
        {
            all = products;
        }

        public Product WithID(string id)
        {
            foreach (Product product in all)
            {
                if (product.definition.id == id)
                {
                    return product;
                }
            }
            return null;
        }
    }
}
