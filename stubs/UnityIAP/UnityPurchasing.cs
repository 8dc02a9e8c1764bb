// Stand-in for Unity IAP (UnityEngine.Purchasing): a store holding a price for each product. It
// takes no payment, so it declines every purchase and no product has a receipt; only a test's own
// call to CompletePurchaseForTest completes one.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PaymentDeclined }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product { definition = new ProductDefinition { id = id, type = type } });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedPriceString;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool hasReceipt;
    }

    public class ProductCollection
    {
        internal Product[] all;
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public static class UnityPurchasing
    {
        static readonly Dictionary<string, string> prices = new Dictionary<string, string>
        {
            ["buy_search"] = "$0.99", ["buy_swap"] = "$0.99", ["buy_time"] = "$0.99", ["remove_ads"] = "$1.99",
        };
        static Store store;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            foreach (Product product in builder.products)
                product.metadata = new ProductMetadata { localizedPriceString = prices[product.definition.id] };
            store = new Store { listener = listener, products = new ProductCollection { all = builder.products.ToArray() } };
            // Initialization finishes at once with a null extension provider, unlike Unity IAP,
            // which initializes asynchronously and passes real extensions.
            listener.OnInitialized(store, null);
        }

        /// <summary>For tests only: the store completes a purchase of that product, as if paid.</summary>
        public static void CompletePurchaseForTest(string productId)
        {
            Product product = store.products.WithID(productId);
            product.hasReceipt = product.definition.type == ProductType.NonConsumable;
            store.listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        }

        class Store : IStoreController
        {
            internal IStoreListener listener;
            public ProductCollection products { get; internal set; }

            public void InitiatePurchase(Product product)
            {
                Console.WriteLine("[store] " + product.definition.id + " " + product.metadata.localizedPriceString + ": declined, unpaid");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
