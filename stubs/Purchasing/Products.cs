/*
 * Stands in for Unity IAP's (UnityEngine.Purchasing) data types and contracts: products, the
 * configuration builder, the store listener, controller and extension interfaces, and the
 * result and failure enums. Products carry no price. Product and PurchaseEventArgs have public
 * constructors so a test can hand IAPManager a paid purchase of its own.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Only Consumable exists here; Unity IAP also has NonConsumable and Subscription.
    /// </summary>
    public enum ProductType { Consumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { UserCancelled }

    /// <summary>
    /// This enum has no values, so no failure reason can be given; Unity IAP lists reasons such as
    /// PurchasingUnavailable, NoProductsAvailable and AppNotKnown.
    /// </summary>
    public enum InitializationFailureReason { }

    public class ProductDefinition
    {
        public ProductDefinition(string id) { this.id = id; }

        public string id { get; private set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get { return string.Empty; } }
    }

    public class Product
    {
        public Product(string id)
        {
            definition = new ProductDefinition(id);
            metadata = new ProductMetadata();
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] products) { all = products; }

        public Product[] all { get; private set; }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

        public Product purchasedProduct { get; private set; }
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() { return s_Instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> m_Products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

        /// <summary>
        /// The product type is ignored here; Unity IAP keeps it on the product's definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            m_Products.Add(new Product(id));
            return this;
        }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }
}
