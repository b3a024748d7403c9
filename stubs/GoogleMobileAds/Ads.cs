/*
 * Stands in for the AdMob ad formats: BannerView, InterstitialAd and RewardBasedVideoAd.
 * Every load succeeds and raises OnAdLoaded on a later frame; Show raises the opening (or
 * started), reward and closed events on a later frame, after which the ad must be loaded again.
 */
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        bool m_Destroyed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public void LoadAd(AdRequest request)
        {
            Host.Later(() =>
            {
                if (!m_Destroyed && OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        // Nothing is drawn, so showing and hiding change nothing.
        public void Show() { }

        public void Hide() { }

        public void Destroy() { m_Destroyed = true; }
    }

    public class InterstitialAd
    {
        bool m_Loaded;

        public InterstitialAd(string adUnitId) { }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request)
        {
            Host.Later(() =>
            {
                m_Loaded = true;
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() { return m_Loaded; }

        public void Show()
        {
            if (!m_Loaded) return;
            m_Loaded = false;
            Host.Later(() =>
            {
                if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
                if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
            });
        }
    }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd s_Instance;
        bool m_Loaded;

        private RewardBasedVideoAd() { }

        /// <summary>
        /// Clearing the scene drops the shared instance along with its handlers; the SDK's instance
        /// lasts for the whole life of the app.
        /// </summary>
        static RewardBasedVideoAd() { Host.SceneCleared += () => s_Instance = null; }

        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (s_Instance == null) s_Instance = new RewardBasedVideoAd();
                return s_Instance;
            }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Host.Later(() =>
            {
                m_Loaded = true;
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() { return m_Loaded; }

        public void Show()
        {
            if (!m_Loaded) return;
            m_Loaded = false;
            Host.Later(() =>
            {
                if (OnAdStarted != null) OnAdStarted(this, EventArgs.Empty);
                // This reward has no type or amount, unlike the SDK's Reward, which carries both.
                if (OnAdRewarded != null) OnAdRewarded(this, new Reward());
                if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
            });
        }
    }
}
