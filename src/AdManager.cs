/*
 * Wraps three ad sources behind one singleton: Google Mobile Ads (AdMob), Unity Ads, and Java
 * calls made on the Android activity. It shows banners, interstitials and rewarded videos, and
 * pauses the game around them. Init starts every SDK and loads every ad; each Show method tries
 * the activity-side ad first, then Unity Ads, then AdMob. AdMob event handlers only push a MobInfo
 * value into a locked queue, and Update drains that queue so pausing, reloading and reward
 * callbacks run inside Unity's frame loop. Failed AdMob loads are retried after a real-time delay
 * that doubles per failure and resets to 3 seconds on success.
 */
using GoogleMobileAds.Api;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{
    private static AdManager m_Instance;
    /// <summary>
    /// Shared between the AdMob event handlers and Update; every access to it is inside
    /// lock(m_AdmobInfos).
    /// </summary>
    private Queue<MobInfo> m_AdmobInfos = new Queue<MobInfo>();
    /// <summary>
    /// Callback passed to the latest ShowRewardAd that found an ad. It runs on the Reward queue
    /// entry, on a Finished Unity Ads result or in OnByteDanceReward, and it is not cleared
    /// afterwards.
    /// </summary>
    private System.Action m_RewardVideoFinish;
    /// <summary>
    /// One value per AdMob event, queued by the OnMob handlers and acted on in Update.
    /// </summary>
    private enum MobInfo
    {
        RewardStart,
        RewardClosed,
        Reward,
        RewardLoadFailed,
        RewardLoaded,
        InterStart,
        InterClosed,
        InterLoadFailed,
        InterLoaded,
        BannerDownLoaded,
        BannerDownLoadFailed,
        BannerMedLoaded,
        BannerMedLoadFailed
    }
    /// <summary>
    /// Created lazily on GameManager's GameObject, so GameManager.Instance must already be set (it
    /// is set in GameManager.Awake) before first access.
    /// </summary>
    public static AdManager Instance 
    { 
        get 
        {
            if (m_Instance == null)
            {
                m_Instance = GameManager.Instance.gameObject.AddComponent<AdManager>();
            }
            return m_Instance; 
        } 
    }
    RewardBasedVideoAd m_RewardVideo;
    InterstitialAd m_InterVideo;
    BannerView m_BannerMed;
    BannerView m_BannerDown;
    /// <summary>
    /// Retry delays in real seconds for the four AdMob ads; each doubles after a failed load (3, 6,
    /// 12, 24 and so on) and goes back to 3 when a load succeeds.
    /// </summary>
    int m_BannerMedDelayTime = 3;
    int m_BannerDownDelayTime = 3;
    int m_RewardVideoDelayTime = 3;
    int m_InterVideoDelayTime = 3;
    /// <summary>
    /// Set 5 seconds after Init; until then PauseGame(true) returns without pausing.
    /// </summary>
    internal bool m_ReadyPause;
    /// <summary>
    /// True only between an AdMob banner's loaded event and the next rebuild or failed load of that
    /// banner.
    /// </summary>
    internal bool m_LoadedMed;
    internal bool m_LoadedDown;
    /// <summary>
    /// Built once in Init and reused for every AdMob load, so no AdMob load may run before Init.
    /// </summary>
    AdRequest m_Request;
    /// <summary>
    /// Taken from UnityPlayer's static currentActivity when the component is created; every method
    /// in the ByteDance region calls a Java method by name on this object.
    /// </summary>
    AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");

    /// <summary>
    /// Unity sends this when the app is paused or resumed, so leaving the app goes through the same
    /// pause path as showing an ad.
    /// </summary>
    public void OnApplicationPause(bool value)
    {
        PauseGame(value);
    }

    /// <summary>
    /// Pausing opens the pause window, mutes sound and sets timeScale to 0, but only once
    /// m_ReadyPause is set and a medium banner is available.
    /// </summary>
    public void PauseGame(bool value)
    {
        if (value)
        {
            if (!m_ReadyPause) return;
            // Short-circuit: with m_LoadedMed true the activity banner is never asked for;
            // otherwise ShowByteDanceBanner must return true or nothing is paused.
            if (!m_LoadedMed && !ShowByteDanceBanner(AppConst.ByteDanceMedID)) return;
            WindowManager.Instance.OpenWindow<Window_Pause>(WindowName.Window_Pause);
            SoundManager.Instance.Mute(true);
            Time.timeScale = 0;
        }
        else
        {
            // Resuming always unmutes, but while the pause window is still active timeScale stays
            // 0.
            SoundManager.Instance.Mute(false);
            Window_Pause window = WindowManager.Instance.GetWindow<Window_Pause>(WindowName.Window_Pause);
            if (window != null && window.gameObject.activeInHierarchy) return;
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Runs each frame on the main thread and empties the whole queue under one lock, so events
    /// queued from any thread are handled in arrival order.
    /// </summary>
    void Update()
    {
        lock (m_AdmobInfos)
        {
            while (m_AdmobInfos.Count > 0)
            {
                switch (m_AdmobInfos.Dequeue())
                {
                    case MobInfo.RewardStart:
                        PauseGame(true);
                        break;
                    case MobInfo.RewardClosed:
                        // Closing a rewarded video resumes the game and immediately loads the next
                        // one with the shared request.
                        PauseGame(false);
                        m_RewardVideo.LoadAd(m_Request, AppConst.MobRewardID);
                        break;
                    case MobInfo.Reward:
                        if (m_RewardVideoFinish != null) m_RewardVideoFinish();
                        break;
                    case MobInfo.RewardLoaded:
                        m_RewardVideoDelayTime = 3;
                        break;
                    case MobInfo.RewardLoadFailed:
                        // Uses a real-time delay so the retry still fires while timeScale is 0.
                        // The delay is read before it doubles, so successive failures wait 3, then
                        // 6, then 12 seconds.
                        CoroutineManager.Instance.DelayRealTime(m_RewardVideoDelayTime, ()=>m_RewardVideo.LoadAd(m_Request, AppConst.MobRewardID));
                        m_RewardVideoDelayTime *= 2;
                        break;
                    case MobInfo.InterStart:
                        PauseGame(true);
                        break;
                    case MobInfo.InterClosed:
                        PauseGame(false);
                        m_InterVideo.LoadAd(m_Request);
                        break;
                    case MobInfo.InterLoaded:
                        m_InterVideoDelayTime = 3;
                        break;
                    case MobInfo.InterLoadFailed:
                        CoroutineManager.Instance.DelayRealTime(m_InterVideoDelayTime, () => m_InterVideo.LoadAd(m_Request));
                        m_InterVideoDelayTime *= 2;
                        break;
                    case MobInfo.BannerDownLoaded:
                        m_LoadedDown = true;
                        m_BannerDownDelayTime = 3;
                        break;
                    case MobInfo.BannerDownLoadFailed:
                        m_LoadedDown = false;
                        // Banner retries rebuild the whole BannerView through LoadBannerDown
                        // rather than calling LoadAd on the old one.
                        CoroutineManager.Instance.DelayRealTime(m_BannerDownDelayTime, ()=>LoadBannerDown());
                        m_BannerDownDelayTime *= 2;
                        break;
                    case MobInfo.BannerMedLoaded:
                        m_LoadedMed = true;
                        m_BannerMedDelayTime = 3;
                        break;
                    case MobInfo.BannerMedLoadFailed:
                        m_LoadedMed = false;
                        CoroutineManager.Instance.DelayRealTime(m_BannerMedDelayTime, () => LoadBannerMed());
                        m_BannerMedDelayTime *= 2;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Must run after UIRoot is initialised, because the activity banners are sized from
    /// UIRoot.Instance.m_AdScale; m_Request is built before any load call uses it.
    /// </summary>
    public void Init()
    {
        Advertisement.Initialize(AppConst.UnityAdId);
        GoogleMobileAds.Api.MobileAds.Initialize(AppConst.AdMobID);
        m_Request = new AdRequest.Builder().Build();
        LoadBannerMed();
        LoadBannerDown();
        LoadRewardVideo();
        LoadInter();
        InitByteDance(AppConst.ByteDanceAppID, AppConst.ByteDanceAppName,false);
        // Each size is a base size times m_AdScale, truncated to int: with a scale of 0.5 the
        // bottom banner is 375 by 58, since 117 × 0.5 = 58.5.
        LoadByteDanceBanner(AppConst.ByteDanceDownID, (int)(750 * UIRoot.Instance.m_AdScale), (int)(117 * UIRoot.Instance.m_AdScale),0,-1);
        LoadByteDanceBanner(AppConst.ByteDanceMedID, (int)(703 * UIRoot.Instance.m_AdScale), (int)(586 * UIRoot.Instance.m_AdScale),0,0);
        LoadByteDanceReward(AppConst.ByteDanceRewardVideoID,1);
        LoadByteDanceInter(AppConst.ByteDanceInterID,1);
        // DelayTime waits in scaled time, so these 5 seconds only count while timeScale is not 0.
        CoroutineManager.Instance.DelayTime(5, () => m_ReadyPause = true);
    }

    public void LoadRewardVideo()
    {
        // Uses the RewardBasedVideoAd singleton and attaches the five handlers that feed the
        // queue; later loads come from Update.
        m_RewardVideo = RewardBasedVideoAd.Instance;
        m_RewardVideo.OnAdStarted += OnMobRewardStart;
        m_RewardVideo.OnAdClosed += OnMobRewardClosed;
        m_RewardVideo.OnAdRewarded += OnMobReward;
        m_RewardVideo.OnAdFailedToLoad += OnMobRewardLoadFailed;
        m_RewardVideo.OnAdLoaded += OnMobRewardLoaded;
        m_RewardVideo.LoadAd(m_Request, AppConst.MobRewardID);
    }

    public void LoadInter()
    {
        // A new interstitial object per call; its events feed the same queue as the rewarded
        // video.
        m_InterVideo = new InterstitialAd(AppConst.InterID);
        m_InterVideo.OnAdOpening += OnMobInterStart;
        m_InterVideo.OnAdClosed += OnMobInterClosed;
        m_InterVideo.OnAdFailedToLoad += OnMobInterLoadFailed;
        m_InterVideo.OnAdLoaded += OnMobInterLoaded;
        m_InterVideo.LoadAd(m_Request);
    }

    public void LoadBannerMed()
    {
        // Cleared first so ShowBannerMed ignores the banner until the new one reports loaded.
        m_LoadedMed = false;
        if (m_BannerMed != null) m_BannerMed.Destroy();
        m_BannerMed = new BannerView(AppConst.BannerMedID, AdSize.MediumRectangle, AdPosition.Center);
        m_BannerMed.OnAdLoaded += OnMobBannerMedLoaded;
        m_BannerMed.OnAdFailedToLoad += OnMobBannerMedLoadFailed;
        m_BannerMed.LoadAd(m_Request);
        // Hidden right after LoadAd, so the banner only appears through ShowBannerMed.
        m_BannerMed.Hide();
    }

    public void LoadBannerDown()
    {
        // Same steps as LoadBannerMed for the standard-size banner at the bottom.
        m_LoadedDown = false;
        if (m_BannerDown != null) m_BannerDown.Destroy();
        m_BannerDown = new BannerView(AppConst.BannerDownID, AdSize.Banner, AdPosition.Bottom);
        m_BannerDown.OnAdLoaded += OnMobBannerDownLoaded;
        m_BannerDown.OnAdFailedToLoad += OnMobBannerDownLoadFailed;
        m_BannerDown.LoadAd(m_Request);
        m_BannerDown.Hide();
    }

    public void ShowBannerDown()
    {
        // The activity banner wins when its show call returns true; otherwise the AdMob banner is
        // shown only if loaded, else nothing appears.
        if (ShowByteDanceBanner(AppConst.ByteDanceDownID)) return;
        if (m_LoadedDown)
        {
            m_BannerDown.Show();
        }
    }

    public void ShowBannerMed()
    {
        if (ShowByteDanceBanner(AppConst.ByteDanceMedID)) return;
        if (m_LoadedMed)
        {
            m_BannerMed.Show();
        }
    }

    public void HideBannerDown()
    {
        // Hides both sources, since either may be the one on screen.
        if (m_BannerDown != null) m_BannerDown.Hide();
        HideByteDanceBanner(AppConst.ByteDanceDownID);
    }

    public void HideBannerMed()
    {
        if (m_BannerMed != null) m_BannerMed.Hide();
        HideByteDanceBanner(AppConst.ByteDanceMedID);
    }

    public void ShowInter()
    {
        // Tries the activity interstitial, then Unity Ads, then a loaded AdMob interstitial,
        // pausing after whichever starts; when none is ready nothing happens. Resuming comes from
        // HandleInterResult, the InterClosed queue entry or OnByteDanceVideoClose.
        if (ShowByteDanceInter(AppConst.ByteDanceInterID))
        {
            PauseGame(true);
            return;
        }
        if (Advertisement.IsReady(AppConst.UnityInterPlaceId))
        {
            var options = new ShowOptions { resultCallback = HandleInterResult };
            Advertisement.Show(AppConst.UnityInterPlaceId, options);
            PauseGame(true);
        }
        else if (m_InterVideo.IsLoaded())
        {
            m_InterVideo.Show();
            PauseGame(true);
        }
    }
    /// <summary>
    /// 展示广告
    /// </summary>
    /// <param name="FinishCallBack">广告观看完毕的回调</param>
    public void ShowRewardAd(System.Action FinishCallBack=null)
    {
        // Same source order as ShowInter. The callback is stored only when some source actually
        // shows an ad, and with no ad ready a Window_CW window is opened and told about it.
        if (ShowByteDanceReward(AppConst.ByteDanceRewardVideoID))
        {
            m_RewardVideoFinish = FinishCallBack;
            PauseGame(true);
            return;
        }
        if (Advertisement.IsReady(AppConst.UnityRewardPlaceId))
        {
            var options = new ShowOptions { resultCallback = HandleRewardResult };
            Advertisement.Show(AppConst.UnityRewardPlaceId, options);
            m_RewardVideoFinish = FinishCallBack;
            PauseGame(true);
        }
        else if (m_RewardVideo.IsLoaded())
        {
            m_RewardVideo.Show();
            m_RewardVideoFinish = FinishCallBack;
            PauseGame(true);
        }
        else
        {
            WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowLackAD();
        }
    }

    /// <summary>
    /// Only Finished runs the reward callback; Skipped and Failed just resume.
    /// </summary>
    private void HandleRewardResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                if (m_RewardVideoFinish != null) m_RewardVideoFinish();
                PauseGame(false);
                break;
            case ShowResult.Skipped:
                PauseGame(false);
                break;
            case ShowResult.Failed:
                PauseGame(false);
                break;
        }
    }

    /// <summary>
    /// Every result resumes the game.
    /// </summary>
    private void HandleInterResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                PauseGame(false);
                break;
            case ShowResult.Skipped:
                PauseGame(false);
                break;
            case ShowResult.Failed:
                PauseGame(false);
                break;
        }
    }

    #region AdMob
    /// <summary>
    /// The AdMob handlers in this region only enqueue, so no game or UI call happens inside an SDK
    /// callback.
    /// </summary>
    public void OnMobRewardStart(object sender, EventArgs args)
    {
        lock (m_AdmobInfos)
        {
            m_AdmobInfos.Enqueue(MobInfo.RewardStart);
        }
    }

    public void OnMobRewardClosed(object sender, EventArgs args)
    {
        lock (m_AdmobInfos)
        {
            m_AdmobInfos.Enqueue(MobInfo.RewardClosed);
        }
    }

    public void OnMobReward(object sender, EventArgs args)
    {
        lock (m_AdmobInfos)
        {
            m_AdmobInfos.Enqueue(MobInfo.Reward);
        }
    }

    public void OnMobRewardLoaded(object sender, EventArgs args)
    {
        lock (m_AdmobInfos)
        {
            m_AdmobInfos.Enqueue(MobInfo.RewardLoaded);
        }
    }

    public void OnMobRewardLoadFailed(object sender, EventArgs args)
    {
        lock (m_AdmobInfos)
        {
            m_AdmobInfos.Enqueue(MobInfo.RewardLoadFailed);
        }
    }

    public void OnMobInterStart(object sender, EventArgs args)
    {
        lock (m_AdmobInfos)
        {
            m_AdmobInfos.Enqueue(MobInfo.InterStart);
        }
    }

    public void OnMobInterLoaded(object sender, EventArgs args)
    {
        lock (m_AdmobInfos)
        {
            m_AdmobInfos.Enqueue(MobInfo.InterLoaded);
        }
    }

    public void OnMobInterClosed(object sender, EventArgs args)
    {
        lock (m_AdmobInfos)
        {
            m_AdmobInfos.Enqueue(MobInfo.InterClosed);
        }
    }

    public void OnMobInterLoadFailed(object sender, EventArgs args)
    {
        lock (m_AdmobInfos)
        {
            m_AdmobInfos.Enqueue(MobInfo.InterLoadFailed);
        }
    }

    public void OnMobBannerDownLoaded(object sender, EventArgs args)
    {
        lock (m_AdmobInfos)
        {
            m_AdmobInfos.Enqueue(MobInfo.BannerDownLoaded);
        }
    }

    public void OnMobBannerDownLoadFailed(object sender, EventArgs args)
    {
        lock (m_AdmobInfos)
        {
            m_AdmobInfos.Enqueue(MobInfo.BannerDownLoadFailed);
        }
    }

    public void OnMobBannerMedLoaded(object sender, EventArgs args)
    {
        lock (m_AdmobInfos)
        {
            m_AdmobInfos.Enqueue(MobInfo.BannerMedLoaded);
        }
    }

    public void OnMobBannerMedLoadFailed(object sender, EventArgs args)
    {
        lock (m_AdmobInfos)
        {
            m_AdmobInfos.Enqueue(MobInfo.BannerMedLoadFailed);
        }
    }

    #endregion AdMob

    #region ByteDance
    /// <summary>
    /// The Show calls in this region return the boolean given back by the Java method, which the
    /// Show paths above use to decide whether to fall back to Unity Ads or AdMob.
    /// </summary>
    public void InitByteDance(string appId, string appName, bool debugMode)
    {
        jo.Call("Init", appId, appName, debugMode);
    }

    public void LoadByteDanceReward(string codeId, int orientation)
    {
        // The orientation argument is passed through unchanged; Init and OnByteDanceVideoClose
        // both pass 1.
        jo.Call("LoadRewardVideoAd", codeId, orientation);
    }

    public void LoadByteDanceInter(string codeId, int orientation)
    {
        jo.Call("LoadInteractionAd", codeId, orientation);
    }

    public void LoadByteDanceBanner(string codeId, int width, int height, int horizontal, int vertical)
    {
        jo.Call("LoadBanner", codeId, width, height, horizontal, vertical);
    }

    public bool ShowByteDanceBanner(string codeId)
    {
        return jo.Call<bool>("ShowBanner", codeId); 
    }

    public void HideByteDanceBanner(string codeId)
    {
        jo.Call("HideBanner", codeId);
    }

    public bool ShowByteDanceReward(string codeId)
    {
        return jo.Call<bool>("ShowRewardVideo", codeId);
    }

    public bool ShowByteDanceInter(string codeId)
    {
        return jo.Call<bool>("ShowInterVideo", codeId);
    }

    public void OnByteDanceVideoStart(string codeId)
    {
        // Pauses for any code ID.
        PauseGame(true);
    }

    public void OnByteDanceVideoClose(string codeId)
    {
        // Reloads only the ad that closed, matched by code ID; any other ID just resumes.
        if (codeId.Equals(AppConst.ByteDanceRewardVideoID))
        {
            LoadByteDanceReward(AppConst.ByteDanceRewardVideoID, 1);
        }
        else if (codeId.Equals(AppConst.ByteDanceInterID))
        {
            LoadByteDanceInter(AppConst.ByteDanceInterID, 1);
        }
        PauseGame(false);
    }

    public void OnByteDanceReward(string codeId)
    {
        // Runs the callback stored by ShowRewardAd without touching the pause state, which
        // OnByteDanceVideoClose restores.
        if (m_RewardVideoFinish != null) m_RewardVideoFinish();
    }
    #endregion ByteDance
}
