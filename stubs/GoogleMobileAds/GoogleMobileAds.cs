// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api; service not available here): ads load on a later
// frame; a shown rewarded video rewards and closes on a later frame, a shown interstitial closes on a later frame.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class Reward : EventArgs { }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed, OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId) { NextFrame.Run(() => OnAdLoaded?.Invoke(this, EventArgs.Empty)); }

        public void Show()
        {
            Debug.Log("[AdMob] showing rewarded video");
            NextFrame.Run(() =>
            {
                OnAdRewarded?.Invoke(this, new Reward());
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }

    public class InterstitialAd
    {
        bool destroyed;

        public InterstitialAd(string adUnitId) { }

        public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;

        public void LoadAd(AdRequest request) { NextFrame.Run(() => { if (!destroyed) OnAdLoaded?.Invoke(this, EventArgs.Empty); }); }

        public void Show()
        {
            Debug.Log("[AdMob] showing interstitial");
            NextFrame.Run(() => { if (!destroyed) OnAdClosed?.Invoke(this, EventArgs.Empty); });
        }

        public void Destroy() { destroyed = true; }
    }
}
