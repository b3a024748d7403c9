/*
 * Wraps Unity IAP: registers every ProductName entry as a consumable product, starts purchases and
 * Apple restores, and turns a completed purchase into coins in saved data. Each purchase or
 * restore shows the loading overlay, clears AdManager's m_ReadyPause and arms a 20-second timeout
 * under KeyCoPurchase. Success, failure and restore callbacks cancel that timer and hide the
 * overlay. After a completed purchase, a restore result or the timeout, m_ReadyPause is set back
 * to true 10 seconds later. Store and bag windows are refreshed only if they have already been
 * created.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
public class IAPManager : IStoreListener
{
    static IAPManager m_Instance;
    IStoreController m_Controller;
    IExtensionProvider m_Extensions;
    /// <summary>
    /// Set only by OnInitialized; until then, purchase and price calls restart initialization
    /// instead of reaching m_Controller.
    /// </summary>
    bool m_Inited;
    public static IAPManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new IAPManager();
            }
            return m_Instance;
        }
    }
    /// <summary>
    /// The IDs registered with the store are the enum names of ProductName. Initialization
    /// completes asynchronously through OnInitialized or OnInitializeFailed.
    /// </summary>
    public void Init() {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        string[] productNames = Enum.GetNames(typeof(ProductName));
        for (int i = 0; i < productNames.Length; i++) {
            builder.AddProduct(productNames[i], ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_Controller = controller;
        m_Extensions = extensions;
        m_Inited = true;
        // The store window may have asked for prices before initialization finished and been given
        // "Loading", so it is refreshed here if it exists.
        Window_Store store = WindowManager.Instance.GetWindow<Window_Store>(WindowName.Window_Store);
        if (store != null)
        {
            store.RefreshPrice();
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        m_Inited = false;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        ProcessPurchase(e.purchasedProduct.definition.id);
        CoroutineManager.Instance.Remove(AppConst.KeyCoPurchase);
        CoroutineManager.Instance.DelayTime(10, () => AdManager.Instance.m_ReadyPause = true, AppConst.KeyCoADPause);
        UIRoot.Instance.HideLoading();
        return PurchaseProcessingResult.Complete;
    }

    private void ProcessPurchase(string productID) {
        // The enum's numeric value is the number of coins granted. For example, a product whose
        // value is 40 adds 40, so with 100 coins saved, 140 is written back. Enum.Parse throws if
        // the ID is not a ProductName name.
        ProductName productName = (ProductName)Enum.Parse(typeof(ProductName), productID);
        int addCoin = (int)productName;
        int originAdd = addCoin;
        Window_CW cw = WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW);
        cw.ShowGetCoin(addCoin);
        addCoin += GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyCoin, string.Empty).ToInt();
        GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyCoin, addCoin.ToString());

        Window_Store store = WindowManager.Instance.GetWindow<Window_Store>(WindowName.Window_Store);
        if (store != null) {
            store.RefreshCoin();
        }

        Window_Bag bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (bag != null) {
            bag.RefreshCoin();
        }

        // Buying the 40- or 80-coin product sets its saved flag (KeyFirsetPurchased or
        // KeyTimePurchased) and hides its store entry at index 0 or 1 of m_PurchaseGo.
        if (originAdd == 40)
        {
            GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyFirsetPurchased, "1");
            if (store != null)
            {
                store.m_PurchaseGo[0].SetActive(false);
            }            
        } else if (originAdd == 80)
        {
            GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyTimePurchased, "1");
            if (store != null)
            {
                store.m_PurchaseGo[1].SetActive(false);
            }                 
        }
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        UIRoot.Instance.HideLoading();
        CoroutineManager.Instance.Remove(AppConst.KeyCoPurchase);
    }

    /// <summary>
    /// When not initialized, the call only restarts initialization and no purchase is started; the
    /// caller has to try again.
    /// </summary>
    public void BuyProduct(string productID) {
        if (!m_Inited) {
            Init();
            return;
        }
        UIRoot.Instance.ShowLoading();
        AdManager.Instance.m_ReadyPause = false;
        // If neither ProcessPurchase nor OnPurchaseFailed arrives within 20 seconds,
        // PurchaseFailed hides the overlay and shows the failure window.
        CoroutineManager.Instance.DelayTime(20, () => PurchaseFailed(), AppConst.KeyCoPurchase);
        m_Controller.InitiatePurchase(productID);
    }

    /// <summary>
    /// Returns the store's localized price, or "Loading" while uninitialized or when no product has
    /// that ID.
    /// </summary>
    public string GetProdectPrice(string productID) {
        if (!m_Inited) {
            Init();
            return "Loading";
        }
        Product[] products = m_Controller.products.all;
        for (int i = 0; i < products.Length; i++) {
            if (products[i].definition.id.Equals(productID)) {
                return products[i].metadata.localizedPriceString;
            }
        }
        return "Loading";
    }

    public void RestoreTransaction() {
        UIRoot.Instance.ShowLoading();
        AdManager.Instance.m_ReadyPause = false;
        CoroutineManager.Instance.DelayTime(20, () => PurchaseFailed(), AppConst.KeyCoPurchase);
        m_Extensions.GetExtension<IAppleExtensions>().RestoreTransactions((result) =>
        {
            CoroutineManager.Instance.Remove(AppConst.KeyCoPurchase);
            CoroutineManager.Instance.DelayTime(10, () => AdManager.Instance.m_ReadyPause = true, AppConst.KeyCoADPause);
            UIRoot.Instance.HideLoading();
            if (result)
            {
                UIRoot.Instance.ShowTop("Success");
            }
            else
            {
                UIRoot.Instance.ShowTop("Failed");
            }
        });
    }

    void PurchaseFailed()
    {
        UIRoot.Instance.HideLoading();
        Window_CW cw = WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW);
        cw.ShowPurchaseFailed();
        CoroutineManager.Instance.DelayTime(10, () => AdManager.Instance.m_ReadyPause = true, AppConst.KeyCoADPause);
    }
}
