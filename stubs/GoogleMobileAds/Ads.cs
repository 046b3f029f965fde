// Stand-in for the Google Mobile Ads service: no ad is ever filled, so loads report a failure on the next frame; only a test's own MakeReady call makes an ad ready to show.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        internal static string appId;

        public static void Initialize(string appId)
        {
            MobileAds.appId = appId;
            Debug.Log("[Ads] initialized for " + appId);
        }

        /// <summary>Runs an answer of the ad service at the start of the next frame.</summary>
        internal static void NextFrame(Action answer)
        {
            Action once = null;
            once = () => { EngineLoop.BeforeFrame -= once; answer(); };
            EngineLoop.BeforeFrame += once;
        }
    }

    public sealed class AdRequest
    {
        AdRequest() { }

        public sealed class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public sealed class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
        public override string ToString() { return Message; }
    }

    public sealed class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public sealed class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded, destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        /// <summary>Asks for an ad: none is filled, so the failure is reported on the next frame (unless a test made this one ready meanwhile).</summary>
        public void LoadAd(AdRequest request)
        {
            MobileAds.NextFrame(() =>
            {
                if (loaded || destroyed) return;
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill for ad unit " + adUnitId });
            });
        }

        public bool IsLoaded() { return loaded && !destroyed; }

        public void Show()
        {
            if (!IsLoaded()) { Debug.Log("[Ads] interstitial not ready: nothing shown"); return; }
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() { destroyed = true; loaded = false; }

        /// <summary>For tests only: fills this ad, as if the service had one to show, and reports it loaded.</summary>
        internal void MakeReady()
        {
            if (destroyed) return;
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }
    }

    public sealed class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance = new RewardBasedVideoAd();
        public static RewardBasedVideoAd Instance { get { return instance; } }
        /// <summary>A new run of the app: a fresh video with no listeners.</summary>
        internal static void ResetState() { instance = new RewardBasedVideoAd(); }

        bool loaded;
        Reward reward;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<Reward> OnAdRewarded;

        RewardBasedVideoAd() { }

        /// <summary>Asks for a video: none is filled, so the failure is reported on the next frame (unless a test made it ready meanwhile).</summary>
        public void LoadAd(AdRequest request, string adUnitId)
        {
            MobileAds.NextFrame(() =>
            {
                if (loaded) return;
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill for ad unit " + adUnitId });
            });
        }

        public bool IsLoaded() { return loaded; }

        /// <summary>Plays a ready video through to its end: the viewer earns its reward, then it closes.</summary>
        public void Show()
        {
            if (!loaded) { Debug.Log("[Ads] rewarded video not ready: nothing shown"); return; }
            loaded = false;
            OnAdRewarded?.Invoke(this, reward);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>For tests only: fills the video with the given reward, as if the service had one, and reports it loaded.</summary>
        internal void MakeReady(string rewardType = "reward", double amount = 1)
        {
            reward = new Reward { Type = rewardType, Amount = amount };
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace GoogleMobileAds.Api.Mediation.UnityAds
{
    public static class UnityAds
    {
        internal static bool? gdprConsent;

        public static void SetGDPRConsentMetaData(bool consent)
        {
            gdprConsent = consent;
            Debug.Log("[Ads] GDPR consent " + consent);
        }
    }
}
