/*
 * Stands in for the Google Mobile Ads (AdMob) SDK's setup and request types: MobileAds,
 * AdRequest and its Builder, AdSize, and the event argument classes its ads and interfaces use.
 * Nothing here reaches a network; AdMobFrames runs the SDK's answers on a later frame.
 */
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        // There is no SDK to start; ads work without it.
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        private AdRequest() { }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
        public static readonly AdSize MediumRectangle = new AdSize();
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    // Runs SDK callbacks on a later frame; callbacks pending when the scene is cleared are dropped
    // and the shared reward-video ad is forgotten.
    internal static class AdMobFrames
    {
        static int s_Epoch;

        internal static void Later(Action action)
        {
            Host.SceneCleared -= Clear;
            Host.SceneCleared += Clear;
            int epoch = s_Epoch;
            Host.Later(() => { if (epoch == s_Epoch) action(); });
        }

        static void Clear()
        {
            s_Epoch++;
            RewardBasedVideoAd.ResetInstance();
        }
    }
}
