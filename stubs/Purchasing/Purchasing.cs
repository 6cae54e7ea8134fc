// Stand-in for Unity IAP (UnityEngine.Purchasing; no store here): initializes with the configured products and
// answers every purchase unpaid (OnPurchaseFailed, UserCancelled) on a later frame. Only a test may set
// StandInStore.NextPurchasePaid, which lets the next purchase succeed with a stand-in receipt (store "StandInStore", a
// new transaction id, the product id in its payload), which the game sends to its server to check.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Products go from ConfigurationBuilder.AddProduct through UnityPurchasing.Initialize into one
    /// StandInStore, which serves as both controller and extension provider and answers each
    /// purchase through NextFrame.
    /// </summary>
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { ProductUnavailable, UserCancelled, PaymentDeclined }
    public enum InitializationFailureReason { PurchasingUnavailable }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }
    public interface IExtensionProvider { }
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }
    public interface IGooglePlayConfiguration { void SetPublicKey(string key); }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class MacAppStore { public const string Name = "MacAppStore"; }

    public class IDs
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (string s in stores) byStore[s] = id; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder : IGooglePlayConfiguration
    {
        internal readonly List<Product> products = new List<Product>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        public T Configure<T>() { return (T)(object)this; }
        public void SetPublicKey(string key) { }
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The store IDs passed in are ignored, so storeSpecificId is always the product id,
            // unlike Unity IAP, which maps it per store.
            products.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id, type = type }, metadata = new ProductMetadata { localizedTitle = id } });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
        public ProductType type { get; internal set; }
    }

    // The stand-in store knows no prices.
    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = "n/a";
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; } = "";
        public string isoCurrencyCode { get; internal set; } = "";
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product[] all { get; }
        public Product WithStoreSpecificID(string id) { return all.FirstOrDefault(p => p.definition.storeSpecificId == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; }
    }

    [Serializable]
    public class UnifiedReceipt
    {
        public string Payload, Store, TransactionID;
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder.products.ToArray());
            // OnInitializeFailed is never called in this stub, unlike Unity IAP, which reports a
            // failed initialization to the listener.
            NextFrame.Run(() => listener.OnInitialized(store, store));
        }
    }

    public class StandInStore : IStoreController, IExtensionProvider
    {
        /// <summary>Test hook: the next purchase is paid instead of declined (reset once used).</summary>
        public static bool NextPurchasePaid;

        readonly IStoreListener listener;

        internal StandInStore(IStoreListener listener, Product[] products)
        {
            this.listener = listener;
            this.products = new ProductCollection(products);
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(string productId)
        {
            Product product = products.all.FirstOrDefault(p => p.definition.id == productId);
            bool paid = NextPurchasePaid && product != null;
            NextPurchasePaid = false;
            Debug.Log("[Store] purchase of " + productId + (paid ? ": paid" : ": cancelled"));
            NextFrame.Run(() =>
            {
                if (product == null) listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                else if (!paid) listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                else
                {
                    product.transactionID = Guid.NewGuid().ToString();
                    product.receipt = JsonConvert.SerializeObject(new UnifiedReceipt { Store = "StandInStore", TransactionID = product.transactionID, Payload = JsonConvert.SerializeObject(new { productId = product.definition.storeSpecificId }) });
                    // The returned PurchaseProcessingResult is ignored and ConfirmPendingPurchase
                    // only logs, unlike Unity IAP, which keeps a Pending purchase and delivers it
                    // again on a later start.
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
            });
        }

        public void ConfirmPendingPurchase(Product product) { Debug.Log("[Store] confirmed " + product.definition.id); }
    }
}
