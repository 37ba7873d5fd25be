// Stand-in for Unity's in-app purchasing (UnityEngine.Purchasing): a store with the configured products
// and no prices that never takes payment; InitiatePurchase answers unpaid. Only a test's call to
// UnityPurchasing.PayForTest makes it pay.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined,
        UserCancelled
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public interface IPurchasingModule
    {
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // Ignores the modules passed; in Unity IAP they decide which store the products come
            // from.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public ProductType type { get; private set; }

        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        // Empty: this store knows no prices.
        public string localizedPriceString { get { return string.Empty; } }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        /// <summary>
        /// Always true here; in Unity IAP it is false for products the store did not return.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public string receipt { get; internal set; }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata();
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; private set; }

        internal ProductCollection(Product[] all)
        {
            this.all = all;
        }

        public Product WithID(string id)
        {
            foreach (Product product in all)
            {
                if (product.definition.id == id) return product;
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public static class UnityPurchasing
    {
        static IStoreListener listener;
        static StoreController controller;

        // Answers at once with a controller holding the configured products.
        public static void Initialize(IStoreListener storeListener, ConfigurationBuilder builder)
        {
            List<Product> products = new List<Product>();
            foreach (ProductDefinition definition in builder.products)
                products.Add(new Product(definition));
            listener = storeListener;
            controller = new StoreController(listener, new ProductCollection(products.ToArray()));
            listener.OnInitialized(controller, new ExtensionProvider());
        }

        // Only tests call this: the one way the store pays, handing the product to ProcessPurchase.
        public static PurchaseProcessingResult PayForTest(string productId)
        {
            if (listener == null)
                throw new System.InvalidOperationException("UnityPurchasing is not initialized");
            Product product = controller.products.WithID(productId);
            if (product == null)
                throw new System.ArgumentException("Unknown product: " + productId);
            // A plain text receipt, where Unity IAP gives a JSON receipt from the store.
            product.receipt = "test receipt for " + productId;
            return listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }

    class StoreController : IStoreController
    {
        readonly IStoreListener listener;

        public ProductCollection products { get; private set; }

        public StoreController(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        // No payment is ever taken: the purchase fails unpaid.
        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);
            if (product == null)
                listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable)), PurchaseFailureReason.ProductUnavailable);
            else
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }
    }

    class ExtensionProvider : IExtensionProvider
    {
    }
}
