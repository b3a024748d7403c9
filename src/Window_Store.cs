/*
 * Sells coin packs in the store window. Init pairs each ProductName id with its coin count, OnOpen
 * decides whether the first-purchase and time-limited offers show and then fills prices and the
 * coin balance, and FixedUpdate runs the offer countdown while it is visible. Init must run before
 * the window opens, since RefreshLanguage, called from the base OnOpen, reads m_CoinNums.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public enum ProductName
{
    /// <summary>
    /// Each value is the coin count shown for that product, and the member name is the id passed to
    /// the purchase manager.
    /// </summary>
    mrunchain1_1 = 40,
    mrunchain1_2 = 60,
    mrunchain1_3 = 80,
    mrunchain1_4 = 100,
    mrunchain1_5 = 180
}

public class Window_Store : WindowBase
{
    public Text[] m_PriceTexts;
    public Text[] m_NumTexts;
    public Text m_TimePurchaseText;
    public Text m_CoinNowText;
    public GameObject[] m_PurchaseGo;
    public GameObject m_AndroidGo;

    float m_TimeLeft;
    string[] m_ProductNames;
    int[] m_CoinNums;

    public override void Init(WindowName windowName)
    {
        base.Init(windowName);

        m_AndroidGo.SetActive(false);
        // Both arrays come back in ascending value order, so index i pairs a product id with its
        // coin count: index 0 is mrunchain1_1 with 40.
        m_ProductNames = Enum.GetNames(typeof(ProductName));
        m_CoinNums = (int[])Enum.GetValues(typeof(ProductName));
    }
    public override void OnOpen()
    {
        base.OnOpen();

        // Block first purchase button
        if (GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyFirsetPurchased, string.Empty).ToBool())
            m_PurchaseGo[0].SetActive(false);
        else
            m_PurchaseGo[0].SetActive(true);

        // Block time limited purchase button
        if (GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyTimePurchased, string.Empty).ToBool())
            m_PurchaseGo[1].SetActive(false);
        else
        {
            long timeEnd = long.Parse(GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyTimePurchaseFinish, string.Empty));
            long timeNow = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds;

            // Remaining seconds, then shifted onto the realtime clock so FixedUpdate needs only
            // Time.realtimeSinceStartup: 1000 s left at realtime 50 gives 1050, and at realtime 80
            // the label shows 00:16:10.
            m_TimeLeft = timeEnd - timeNow;

            if (m_TimeLeft > 0.0f)
            {
                m_PurchaseGo[1].SetActive(true);
                m_TimeLeft += Time.realtimeSinceStartup;
            }
            else
                m_PurchaseGo[1].SetActive(false);
        }

        RefreshPrice();
        RefreshCoin();
    }



    public void RefreshPrice()
    {
        // m_PriceTexts must follow ProductName order, since index i reads the price of product i.
        for (int i = 0; i < m_PriceTexts.Length; i++)
            m_PriceTexts[i].text = IAPManager.Instance.GetProdectPrice(m_ProductNames[i]);
    }
    public override void RefreshLanguage()
    {
        base.RefreshLanguage();

        string language = LanguageManager.Instance.GetLanguage(LanguageID.BtnNumCoin);

        for (int i = 0; i < m_NumTexts.Length; i++)
            m_NumTexts[i].text = language.Replace("[num]", m_CoinNums[i].ToString());
    }
    public void RefreshCoin()
    {
        m_CoinNowText.text = GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyCoin, "0");
    }



    void FixedUpdate()
    {
        if (m_PurchaseGo[1].activeInHierarchy)
        {
            // Truncating to whole seconds closes the offer once less than one second remains.
            int countNow = (int)(m_TimeLeft - Time.realtimeSinceStartup);

            if (countNow > 0)
            {
                TimeSpan t = new TimeSpan(0, 0, 0, countNow);
                m_TimePurchaseText.text = string.Format("{0:hh\\:mm\\:ss}", t);
            }
            else
            {
                // Marks the offer as used up, so later opens hide it without reading the finish
                // time.
                GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyTimePurchased, "1");
                m_PurchaseGo[1].SetActive(false);
            }
        }
    }



    public void Btn_Purchase(int index)
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1.0f);
        IAPManager.Instance.BuyProduct(m_ProductNames[index]);
    }
    public void Btn_ShowAD()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1.0f);
        WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowWatchAD();
    }
}
