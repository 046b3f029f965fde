// Stand-in for the in-app billing service (UnityEngine.Purchasing): initialization offers the configured products; every purchase answers unpaid unless a test's own call sets the next one to succeed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    /// <summary>Restoring asks the store for earlier purchases; with no store account there are none, and the answer is false.</summary>
    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public sealed class StandardPurchasingModule
    {
        StandardPurchasingModule() { }
        /// <summary>
        /// A new module comes back on each call, where Unity IAP hands back one shared instance.
        /// </summary>
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public sealed class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();
        ConfigurationBuilder() { }

        /// <summary>
        /// The module argument is ignored here; in Unity IAP it chooses the store that the
        /// configuration is built for.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (definitions.All(d => d.id != id)) definitions.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public sealed class ProductDefinition
    {
        public string id { get; private set; }
        public ProductType type { get; private set; }
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    /// <summary>What the store tells about a product; the stand-in store has no catalogue, so it stays blank.</summary>
    public sealed class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = "";
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; } = "";
        public string localizedTitle { get; internal set; } = "";
    }

    public sealed class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        /// <summary>
        /// Always true in this stub, unlike Unity IAP, where a product the store did not offer
        /// reads as unavailable.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public bool hasReceipt { get { return receipt != null; } }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }

        internal Product(ProductDefinition definition) { this.definition = definition; metadata = new ProductMetadata(); }
    }

    public sealed class ProductCollection
    {
        readonly Product[] products;
        internal ProductCollection(IEnumerable<Product> products) { this.products = products.ToArray(); }
        public Product[] all { get { return products; } }
        public Product WithID(string id) { return products.FirstOrDefault(p => p.definition.id == id); }
    }

    public sealed class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public static class UnityPurchasing
    {
        /// <summary>For tests only: the next purchase is paid (used up by that purchase). Otherwise every purchase is declined.</summary>
        internal static bool nextPurchaseSucceeds;

        /// <summary>Connects to the store; on the next frame the listener gets the configured products, or a failure when none were configured.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var definitions = builder.definitions.ToArray();
            NextFrame(() =>
            {
                if (definitions.Length == 0) { listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); return; }
                var store = new Store(listener, definitions.Select(d => new Product(d)));
                listener.OnInitialized(store, store);
            });
        }

        internal static void NextFrame(Action answer)
        {
            Action once = null;
            once = () => { EngineLoop.BeforeFrame -= once; answer(); };
            EngineLoop.BeforeFrame += once;
        }

        sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            readonly List<Product> pending = new List<Product>();
            int transactions;

            public ProductCollection products { get; private set; }

            public Store(IStoreListener listener, IEnumerable<Product> products)
            {
                this.listener = listener;
                this.products = new ProductCollection(products);
            }

            public void InitiatePurchase(string productId) { Purchase(products.WithID(productId), productId); }
            public void InitiatePurchase(Product product) { Purchase(product == null ? null : products.WithID(product.definition.id), product == null ? null : product.definition.id); }

            void Purchase(Product product, string requestedId)
            {
                bool paid = nextPurchaseSucceeds;
                nextPurchaseSucceeds = false;
                NextFrame(() =>
                {
                    if (product == null) { Debug.Log("[Billing] unknown product " + requestedId); listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable); return; }
                    if (pending.Contains(product)) { listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending); return; }
                    if (!paid) { Debug.Log("[Billing] " + requestedId + ": payment declined"); listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                    // The transaction ids come from this store's own counter (T1, T2, ...), and
                    // the receipt is a small JSON of product id and transaction id, not the
                    // unified Unity IAP receipt with its Store, TransactionID and Payload fields.
                    product.transactionID = "T" + (++transactions);
                    product.receipt = "{\"productId\":\"" + product.definition.id + "\",\"transactionId\":\"" + product.transactionID + "\"}";
                    Debug.Log("[Billing] " + requestedId + ": paid (" + product.transactionID + ")");
                    if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending) pending.Add(product);
                });
            }

            /// <summary>
            /// Only drops the product from the pending list; no store is told of the confirmation.
            /// </summary>
            public void ConfirmPendingPurchase(Product product) { pending.Remove(product); }

            public T GetExtension<T>() where T : IStoreExtension { return this is T extension ? extension : default(T); }

            public void RestoreTransactions(Action<bool> callback)
            {
                NextFrame(() => { if (callback != null) callback(false); });
            }
        }
    }
}
