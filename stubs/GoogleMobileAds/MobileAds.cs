/*
 * Stands in for the Google Mobile Ads (AdMob) SDK's setup and request types: MobileAds,
 * AdRequest and its Builder, AdSize, and the event argument classes its ads and interfaces use.
 * Nothing here reaches a network.
 */
using System;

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
    }
}
