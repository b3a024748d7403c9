/*
 * One dialog window that is reused for many different prompts. Each Show method first calls
 * OpenCWOk or OpenCWYesNo, which sets whether the No button is visible and clears both callbacks.
 * It then sets the message text from the language table and optionally new callbacks. Each button
 * closes the window, then runs its stored callback, then plays the click sound. Several callbacks
 * change the saved coin count and refresh the coin text of any open Store or Bag window.
 */
using UnityEngine;
using UnityEngine.UI;

public class Window_CW : WindowBase
{
    /// <summary>
    /// 二级面板的文本
    /// </summary>
    public Text m_CWContent;
    /// <summary>
    /// No按钮
    /// </summary>
    public GameObject m_BtnNoGo;

    /// <summary>
    /// 当选择Yes时回调
    /// </summary>
    private System.Action m_YesCallback;
    /// <summary>
    /// 当选择No时回调
    /// </summary>
    internal System.Action m_NoCallback;

    #region ButtonEvent
    public void Btn_CWYes()
    {
        // The window is closed before the callback runs. Some callbacks, such as the one in
        // ShowUseCoin, open a Window_CW prompt again.
        OnClose();

        if (m_YesCallback != null)
        {
            m_YesCallback();
        }

        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick);
    }

    public void Btn_CWNo()
    {
        OnClose();

        if (m_NoCallback != null)
        {
            m_NoCallback();
        }

        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick);
    }
    #endregion

    /// <summary>
    /// 打开Ok按钮
    /// </summary>
    void OpenCWOk()
    {
        // Clearing both callbacks stops a callback from an earlier prompt firing on this one.
        m_BtnNoGo.SetActive(false);
        m_YesCallback = m_NoCallback = null;
    }

    /// <summary>
    /// 打开YesNo按钮
    /// </summary>
    void OpenCWYesNo()
    {
        m_BtnNoGo.SetActive(true);
        m_YesCallback = m_NoCallback = null;
    }

    #region Show
    public void ShowRemindNet()
    {
        OpenCWOk();
        m_CWContent.text = LanguageManager.Instance.GetLanguage(LanguageID.TxtRemindNet);
    }

    public void ShowAppraise()
    {
        OpenCWYesNo();
        m_CWContent.text = LanguageManager.Instance.GetLanguage(LanguageID.TxtAppraise);

        // Agreeing to rate saves the appraise flag as "1" and turns off m_ReadyPause for 10
        // seconds, under the KeyCoADPause key. It then opens the rating URL and, one second later,
        // grants one coin.
        m_YesCallback = () =>
        {
            GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyAppraise, "1");
            AdManager.Instance.m_ReadyPause = false;
            CoroutineManager.Instance.DelayTime(10, () => { AdManager.Instance.m_ReadyPause = true; }, AppConst.KeyCoADPause);

            Application.OpenURL(AppConst.LikeUrl);
            CoroutineManager.Instance.DelayTime(1, () =>
            {
                // The dialog shows the reward of 1, and only then is the saved count added. For
                // example, a saved "5" becomes 6.
                var coinNow = 1;
                WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowGetCoin(coinNow);
                coinNow += GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyCoin, string.Empty).ToInt();
                GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyCoin, coinNow.ToString());
                var storeWindow = WindowManager.Instance.GetWindow<Window_Store>(WindowName.Window_Store);
                if (storeWindow != null)
                {
                    storeWindow.RefreshCoin();
                }
                var bagWindow = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
                if (bagWindow != null)
                {
                    bagWindow.RefreshCoin();
                }
            });
        };
    }

    public void ShowGameOver()
    {
        OpenCWYesNo();
        m_CWContent.text = LanguageManager.Instance.GetLanguage(LanguageID.TxtDie);
        // No returns to the start window behind a transition and closes the finish window. Yes
        // refreshes the finish window.
        m_NoCallback = () =>
        {
            UIRoot.Instance.ShowTransition(() =>
            {
                WindowManager.Instance.CloseWindow(WindowName.Window_Finish);
                WindowManager.Instance.OpenWindow<Window_Start>(WindowName.Window_Start);
            }, true);
        };

        m_YesCallback = () =>
        {
            WindowManager.Instance.GetWindow<Window_Finish>(WindowName.Window_Finish).Refresh();
        };
    }

    public void ShowLackAD()
    {
        OpenCWOk();
        m_CWContent.text = LanguageManager.Instance.GetLanguage(LanguageID.TxtLackAD);
    }

    public void ShowPurchaseFailed()
    {
        OpenCWOk();
        m_CWContent.text = LanguageManager.Instance.GetLanguage(LanguageID.TxtPurchaseFailed);
    }

    public void ShowWatchAD()
    {
        OpenCWYesNo();
        // The "[num]" placeholder is filled with the reward of 1 coin.
        m_CWContent.text = LanguageManager.Instance.GetLanguage(LanguageID.TxtWatchAD).Replace("[num]", 1.ToString());

        m_YesCallback = () =>
        {
            // The coin is granted only inside the callback handed to ShowRewardAd.
            AdManager.Instance.ShowRewardAd(() => {
                var coinNow = 1;
                WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowGetCoin(coinNow);
                coinNow += GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyCoin, string.Empty).ToInt();
                GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyCoin, coinNow.ToString());
                WindowManager.Instance.GetWindow<Window_Store>(WindowName.Window_Store).RefreshCoin();
                var bagWindow = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
                if (bagWindow != null)
                {
                    bagWindow.RefreshCoin();
                }
            });
        };
    }

    public void ShowDeleteArtchive(int levelIndex = -1)
    {
        OpenCWYesNo();
        m_CWContent.text = LanguageManager.Instance.GetLanguage(LanguageID.TxtDeleteArchive);

        m_YesCallback = () =>
        {
            // A levelIndex of -1 means the current level. If one is loaded, its index is used and
            // the level is closed with a transition back to start. Otherwise the level saved under
            // KeyLevelNow is used.
            if (levelIndex == -1)
            {
                if (LevelManager.Instance.m_LevelNow != null)
                {
                    levelIndex = (int)LevelManager.Instance.m_LevelNow.m_LevelName;
                    UIRoot.Instance.ShowTransition(() => {
                        LevelManager.Instance.CloseAllPop();
                        LevelManager.Instance.CloseLevel(LevelManager.Instance.m_LevelNow, true);
                        WindowManager.Instance.CloseWindow(WindowName.Window_Bag);
                        WindowManager.Instance.OpenWindow<Window_Start>(WindowName.Window_Start);
                    }, true);
                }
                else
                {
                    levelIndex = GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyLevelNow, string.Empty).ToInt();
                }
            }

            var bagWindow = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
            if (bagWindow != null)
            {
                // Resetting the bag's level record makes the next RefreshBag rebuild instead of
                // keeping stale slots.
                bagWindow.m_levelNow = -1;
            }

            // The level's save names are the LevelName enum's name and that name plus "Bag". Both
            // are deleted on disk and removed from the in-memory cache.
            var levelNow = ((LevelName)levelIndex).ToString();
            var bagLevelNow = levelNow + "Bag";

            FileManager.DeleteFile(levelNow);
            FileManager.DeleteFile(bagLevelNow);
            GameDataManager.m_SerializeDataes.Remove(levelNow);
            GameDataManager.m_SerializeDataes.Remove(bagLevelNow);
        };
    }

    public void ShowGetCoin(int num)
    {
        OpenCWOk();
        m_CWContent.text = LanguageManager.Instance.GetLanguage(LanguageID.TxtGetCoin).Replace("[num]", num.ToString());
        SoundManager.Instance.PlayEffect(SoundName.effect_purchase);
    }

    public void ShowLackCoin()
    {
        OpenCWOk();
        m_CWContent.text = LanguageManager.Instance.GetLanguage(LanguageID.TxtLackCoin);

        // This prompt has only an Ok button, and that button opens the store.
        m_YesCallback = () =>
        {
            WindowManager.Instance.OpenWindow<Window_Store>(WindowName.Window_Store);
        };
    }

    public void ShowUseCoin(string texName, int consume, System.Action successCallback)
    {
        OpenCWYesNo();
        m_CWContent.text = LanguageManager.Instance.GetLanguage(LanguageID.TxtUseCoin).Replace("[num]", consume.ToString());

        m_YesCallback = () =>
        {
            // If the saved coins are fewer than the cost, a lack-coin prompt opens and nothing is
            // charged. With 8 coins and a cost of 5, 3 coins are saved.
            var coin = GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyCoin, string.Empty).ToInt();
            if (coin < consume)
            {
                WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowLackCoin();
                return;
            }
            
            coin -= consume;
            // The purchase flag under texName is written before the coins and the success
            // callback.
            GameDataManager.SetSerializeData(AppConst.GameGlobalFile, texName, "1");
            GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyCoin, coin.ToString());
            successCallback();
            var bagWindow = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
            if (bagWindow != null)
            {
                bagWindow.RefreshCoin();
            }
        };
    }
    #endregion
}
