/*
 * Stands in for Unity IAP's store (UnityPurchasing and the controller it hands out). No store
 * is reached: initialization succeeds on a later frame with the builder's products; every
 * purchase leaves the payment sheet "open" for 30 s of real time and is then cancelled by the
 * user (OnPurchaseFailed, UserCancelled); a restore answers false. Nothing here can pay.
 */
using System;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Product[] products = builder.m_Products.ToArray();
            Host.Later(() => listener.OnInitialized(new StoreController(listener, products), new ExtensionProvider()));
        }
    }

    internal class StoreController : IStoreController
    {
        // How long the payment sheet stays open before the user cancels it.
        const float k_SheetSeconds = 30f;
        readonly IStoreListener m_Listener;

        internal StoreController(IStoreListener listener, Product[] products)
        {
            m_Listener = listener;
            this.products = new ProductCollection(products);
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(string productId)
        {
            Product product = Array.Find(products.all, p => p.definition.id == productId);
            float end = Time.realtimeSinceStartup + k_SheetSeconds;
            Action wait = null;
            wait = () =>
            {
                if (Time.realtimeSinceStartup < end) Host.Later(wait);
                else m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
            };
            Host.Later(wait);
        }
    }

    internal class ExtensionProvider : IExtensionProvider, IAppleExtensions
    {
        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T extension ? extension : default(T);
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            Host.Later(() => callback(false));
        }
    }
}
