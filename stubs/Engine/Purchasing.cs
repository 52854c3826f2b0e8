// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing service that answers unpaid.
// UnityPurchasing.Initialize reports the builder's products to the listener on a later frame
// (with plain store metadata); InitiatePurchase reports, on a later frame, that the user cancelled.
// Nothing is ever paid, so ProcessPurchase is never called.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IStoreExtension { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => instance;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        /// <summary>
        /// The modules are ignored here; Unity's builder keeps them to set up the store it connects
        /// to.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        /// <summary>
        /// The product type is dropped, so this definition has no type property; Unity's
        /// ProductDefinition keeps it.
        /// </summary>
        internal ProductDefinition(string id, ProductType type) { this.id = id; }
        public string id { get; }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Price and currency are the same fixed values for every product; Unity reports the
        /// store's localized values.
        /// </summary>
        public decimal localizedPrice => 0.99m;
        public string isoCurrencyCode => "USD";
    }

    public class Product
    {
        internal Product(ProductDefinition d) { definition = d; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase => true;
        // Never bought: no receipt, no transaction.
        public string receipt => null;
        public string transactionID => null;
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product[] all { get; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public static class UnityPurchasing
    {
        sealed class Store : IStoreController, IExtensionProvider
        {
            internal IStoreListener listener;
            public ProductCollection products { get; internal set; }
            public void InitiatePurchase(Product product)
            {
                EngineLoop.Print("[Purchasing] purchase " + product?.definition.id + ": cancelled");
                EngineLoop.Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled));
            }
            // The store runs as Google Play: no store-specific extensions.
            public T GetExtension<T>() where T : IStoreExtension => default;
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store { listener = listener, products = new ProductCollection(builder.products.Select(d => new Product(d)).ToArray()) };
            // Initialization always succeeds here, so OnInitializeFailed is never called; Unity
            // calls it when the store cannot be reached or offers none of the products.
            EngineLoop.Later(() => listener.OnInitialized(store, store));
        }
    }
}
