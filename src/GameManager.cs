/*
 * Boots the game. Awake starts loading every asset bundle, and a coroutine waits frame by frame
 * until loading ends. Init then builds the UI root, starts the other managers in a fixed order and
 * opens the start window. Other singletons attach themselves to this object's GameObject through
 * Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{

    public static GameManager Instance { get; private set; }
    public static bool m_IsShake = true;
    public static bool m_RemoveAd;

    private void Awake()
    {
        // Set first so the lazily created AdManager and CoroutineManager can attach to this
        // GameObject.
        Instance = this;
        Application.runInBackground = true;
        AssetBundleManager.Instance.Init();
        AssetBundleNames[] assetBundleNames = (AssetBundleNames[])System.Enum.GetValues(typeof(AssetBundleNames));
        for (int i = 0; i < assetBundleNames.Length; i++)
        {
            AssetBundleManager.Instance.LoadAssetBundleAsync(assetBundleNames[i]);
        }
        StartCoroutine(WaitForLoadAllAssetBundles());
    }

    public void Init()
    {
        // UIRoot comes before AdManager, whose Init reads UIRoot.Instance.m_AdScale, and
        // GameDataManager comes before InitFirstRun, which reads the global save.
        UIRoot uiRoot = Instantiate(AssetBundleManager.Instance.LoadAsset<GameObject>(AssetBundleNames.prefabs, "UIRoot")).GetComponent<UIRoot>();
        uiRoot.Init();
        GameDataManager.Init();
        LanguageManager.Instance.Init();
        LevelManager.Instance.Init();
        WindowManager.Instance.Init();
        SoundManager.Instance.Init();
        IAPManager.Instance.Init();
        AdManager.Instance.Init();

        WindowManager.Instance.OpenWindow<Window_Start>(WindowName.Window_Start);
        InitFirstRun();
    }

    /// <summary>
    /// First run (or after the saves were cleared): the time-limited offer ends a day later and one coin is given.
    /// The shake setting is read from the save.
    /// </summary>
    public void InitFirstRun()
    {
        if (!GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyTimePurchaseFinish, string.Empty).ToBool())
        {
            // Unix seconds one day from now: if now is 1,700,000,000 the stored value is
            // 1,700,086,400.
            long systemTime = (long)(System.DateTime.UtcNow.AddDays(1) - new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds;
            GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyTimePurchaseFinish, systemTime.ToString());
            GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyCoin, "1");
        }
        // The stored shake value, as ToBool reads it, is inverted into m_IsShake.
        m_IsShake = !GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyShake, string.Empty).ToBool();
    }

    IEnumerator WaitForLoadAllAssetBundles()
    {
        while (AssetBundleManager.Instance.IsLoadAseetBundle)
        {
            // Polls once per frame; yielding 0 waits one frame, as null does.
            yield return 0;
        }
        Init();
    }
}
