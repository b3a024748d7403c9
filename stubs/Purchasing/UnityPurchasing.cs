/*
 * Stands in for Unity IAP's store (UnityPurchasing and the controller it hands out). No store
 * is reached: initialization succeeds on a later frame with the builder's products; every
 * purchase leaves the payment sheet "open" for 30 s of real time and is then cancelled by the
 * user (OnPurchaseFailed, UserCancelled); a restore answers false. Nothing here can pay.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Product[] products = builder.m_Products.ToArray();
            Store.Later(() =>
            {
                if (products.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(new StoreController(listener, products), new ExtensionProvider());
            });
        }
    }

    // Pending purchases and later-frame callbacks; all dropped when the scene is cleared.
    internal static class Store
    {
        internal const float SheetSeconds = 30f;

        class Pending
        {
            public IStoreListener listener;
            public Product product;
            public float endTime;
        }

        static readonly List<Pending> s_Pending = new List<Pending>();
        static int s_Epoch;

        internal static void Later(Action action)
        {
            Watch();
            int epoch = s_Epoch;
            Host.Later(() => { if (epoch == s_Epoch) action(); });
        }

        internal static bool Busy { get { return s_Pending.Count > 0; } }

        internal static void OpenSheet(IStoreListener listener, Product product)
        {
            Watch();
            s_Pending.Add(new Pending { listener = listener, product = product, endTime = Time.realtimeSinceStartup + SheetSeconds });
            Host.FrameUpdate -= Step;
            Host.FrameUpdate += Step;
        }

        static void Step()
        {
            for (int i = 0; i < s_Pending.Count; i++)
            {
                Pending p = s_Pending[i];
                if (Time.realtimeSinceStartup < p.endTime) continue;
                s_Pending.RemoveAt(i);
                if (s_Pending.Count == 0) Host.FrameUpdate -= Step;
                p.listener.OnPurchaseFailed(p.product, PurchaseFailureReason.UserCancelled);
                return;
            }
        }

        static void Watch()
        {
            Host.SceneCleared -= Clear;
            Host.SceneCleared += Clear;
        }

        static void Clear()
        {
            s_Epoch++;
            s_Pending.Clear();
            Host.FrameUpdate -= Step;
        }
    }

    internal class StoreController : IStoreController
    {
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
            if (product == null)
                Store.Later(() => m_Listener.OnPurchaseFailed(new Product(productId), PurchaseFailureReason.ProductUnavailable));
            else if (Store.Busy)
                Store.Later(() => m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
            else
                Store.OpenSheet(m_Listener, product);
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
            Store.Later(() => { if (callback != null) callback(false); });
        }
    }
}
