// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service that can't be had here: the
// store offers exactly the products configured (no catalogue of its own: title = id, price 0) and
// answers every purchase unpaid (PaymentDeclined). Only a test may order a paid purchase, by
// setting UnityPurchasing.PaidPurchasesForTests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum FakeStoreUIMode { Default, StandardUser }
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IStoreConfiguration { }
    public interface IMicrosoftConfiguration : IStoreConfiguration { bool useMockBillingSystem { get; set; } }
    public interface IGooglePlayConfiguration : IStoreConfiguration { void SetPublicKey(string key); }
    public interface IAmazonConfiguration : IStoreConfiguration { void WriteSandboxJSON(IEnumerable<ProductDefinition> products); }
    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RegisterPurchaseDeferredListener(Action<Product> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product item, PurchaseFailureReason p);
    }

    public static class MacAppStore { public const string Name = "MacAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class StandardPurchasingModule
    {
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    // A product's id in each store: { { id, store }, ... }
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> ids = new Dictionary<string, string>();
        public void Add(string id, string store) => ids[store] = id;
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = storeSpecificId = id; this.type = type; }
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public string localizedTitle { get; internal set; }
        public string localizedPriceString { get; internal set; }
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
    }

    public class Product
    {
        internal Product(ProductDefinition d)
        {
            definition = d;
            // Every product gets its id as title, price 0 and an empty currency code, unlike Unity
            // IAP, which fills this metadata from the store's own localized catalogue.
            metadata = new ProductMetadata { localizedTitle = d.id, localizedPriceString = "0", localizedPrice = 0m, isoCurrencyCode = "" };
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product[] all { get; }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    public class ConfigurationBuilder : IMicrosoftConfiguration, IGooglePlayConfiguration, IAmazonConfiguration
    {
        private readonly List<ProductDefinition> definitions = new List<ProductDefinition>();
        public IReadOnlyList<ProductDefinition> products => definitions;
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
        public T Configure<T>() where T : IStoreConfiguration => (T)(object)this;

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The storeIDs argument is ignored, so storeSpecificId always equals id, unlike Unity
            // IAP, which maps each store's own id.
            definitions.RemoveAll(d => d.id == id);
            definitions.Add(new ProductDefinition(id, type));
            return this;
        }

        bool IMicrosoftConfiguration.useMockBillingSystem { get; set; }
        /// <summary>
        /// SetPublicKey and WriteSandboxJSON do nothing here, and useMockBillingSystem is stored
        /// but never read.
        /// </summary>
        void IGooglePlayConfiguration.SetPublicKey(string key) { }
        void IAmazonConfiguration.WriteSandboxJSON(IEnumerable<ProductDefinition> products) { }
    }

    public static class UnityPurchasing
    {
        // Set only by a test's own code: when true the store charges and delivers every purchase.
        public static bool PaidPurchasesForTests;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            // Reports success synchronously, before Initialize returns, whereas Unity IAP calls
            // OnInitialized after the store answers.
            var store = new Store(listener, builder.products.Select(d => new Product(d)).ToArray());
            listener.OnInitialized(store, store);
        }

        private class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener listener;
            public Store(IStoreListener listener, Product[] all) { this.listener = listener; products = new ProductCollection(all); }
            public ProductCollection products { get; }
            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
            // Deferred (ask-to-buy) purchases never happen here.
            public void RegisterPurchaseDeferredListener(Action<Product> callback) { }

            // The store answers on the next frame, as a real store answers after its own dialog.
            public void InitiatePurchase(Product product) => Engine.nextFrame.Add(() => Answer(product));

            private void Answer(Product product)
            {
                if (PaidPurchasesForTests)
                {
                    Console.WriteLine("[Store] " + product.definition.id + " purchased");
                    // The returned PurchaseProcessingResult is ignored, so a Pending purchase is
                    // never kept or delivered again, unlike Unity IAP.
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    Console.WriteLine("[Store] " + product.definition.id + ": payment declined, nothing charged");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }
        }
    }
}
