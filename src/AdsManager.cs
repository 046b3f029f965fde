/*
 * Wraps Google Mobile Ads interstitials and rewarded videos in one shared instance. Init starts
 * the SDK once and hooks the rewarded video's load, fail, close and reward events. Fetch must then
 * load both ad kinds before the show methods can succeed. Asking to show an ad that is not loaded
 * starts a new load instead, and nothing is shown on that call. When a rewarded video closes or
 * pays out, the next video is fetched at once, and the one-shot onVideoRewarded is cleared after
 * use.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using GoogleMobileAds.Api.Mediation.UnityAds;


public class AdsManager : Singleton<AdsManager>{

    /// <summary>
    /// Guards InitAds so MobileAds.Initialize runs at most once, whether it is reached from Init or
    /// from FetchRewarded.
    /// </summary>
    private bool hasInitialized;


    public InterstitialAd interstitial;

    public RewardBasedVideoAd rewardBasedVideo;//rewarded
    /// <summary>
    /// With a value of 1, every count passes the modulo test, so each call from a non-premium
    /// player tries to show an interstitial.
    /// </summary>
    private const int countToNextAd = 1;
    public System.Action onVideoRewarded;

    public static void Init()
    {
        Instance.InitAds();
        // The SDK's shared rewarded video object is taken after initialization; FetchRewarded and
        // OnWatchRewardedVideo use it.
        Instance.rewardBasedVideo = RewardBasedVideoAd.Instance;

        Instance.rewardBasedVideo.OnAdClosed += Instance.OnRewardedAdClosed;
        Instance.rewardBasedVideo.OnAdFailedToLoad += Instance.OnFailedToLoad;
        Instance.rewardBasedVideo.OnAdLoaded += Instance.OnAdLoaded;
        Instance.rewardBasedVideo.OnAdRewarded += Instance.OnVideoRewarded;
    }


    public static void WatchRewardedVideo()
    {
        Instance.OnWatchRewardedVideo();
    }

    public static void ShowInterstitial(bool isDebug = false)
    {
        // The counter lives in PlayerPrefs, so it keeps counting across app restarts.
        PlayerPrefs.SetInt("InterstitalCallCount", PlayerPrefs.GetInt("InterstitalCallCount") + 1); ;
        Debug.LogWarning("Showing INTERSTITAL:  Matches - " + (PlayerPrefs.GetInt("InterstitalCallCount") % countToNextAd == 0) + " Premium - " + AccountData.Instance.premiumUser);

        // Premium users never get interstitials, whatever the counter says.
        if (PlayerPrefs.GetInt("InterstitalCallCount") % countToNextAd == 0 && AccountData.Instance.premiumUser == false)
            Instance.OnShowInterstitial();
    }

    private void InitAds()
    {
        if (hasInitialized)
            return;

        string appID;
        if(Debug.isDebugBuild){
            appID = "YOUR_ADMOB_APP_ID";
        } else {
            appID = "YOUR_ADMOB_APP_ID";
        }

        // Consent metadata goes to the Unity Ads mediation adapter before the SDK starts.
        UnityAds.SetGDPRConsentMetaData(true);
        MobileAds.Initialize(appID);
        hasInitialized = true;
    }

    public void Fetch()
    {
        FetchRewarded();
        FetchInterstital();
    }


    //Interstitial
    private void OnShowInterstitial()
    {
        // interstitial is created only by FetchInterstital, so Fetch must have run before the
        // first show.
        if (interstitial.IsLoaded()){
            interstitial.Show();
            return;
        } else {
            FetchInterstital();
        }
    }

    private void OnWatchRewardedVideo()
    {
        if (rewardBasedVideo.IsLoaded()){
            rewardBasedVideo.Show();
            return;
        } else {
            FetchRewarded();
        }
    }

    //Fetching Adds
    private void FetchInterstital(){
        string adUnitId;

        // Random.Range excludes its upper bound, so this picks 0 or 1 with even odds, choosing
        // between the two ad unit IDs.
        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID_1";

        } else {
            adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID_2";
        }

        // Every fetch builds a new InterstitialAd, and its handlers only log.
        interstitial = new InterstitialAd(adUnitId);
        // Called when an ad request has successfully loaded.
        interstitial.OnAdLoaded += HandleOnAdLoaded;
        // Called when an ad request failed to load.
        interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        // Called when an ad is shown.
        interstitial.OnAdOpening += HandleOnAdOpened;
        // Called when the ad is closed.
        interstitial.OnAdClosed += HandleOnAdClosed;
        // Called when the ad click caused the user to leave the application.
        interstitial.OnAdLeavingApplication += HandleOnAdLeavingApplication;

        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }

    private void FetchRewarded(){
        if(!hasInitialized){
            InitAds();
        }

        string adID;

        // Debug builds request from a different rewarded ad unit ID than release builds.
        if (Debug.isDebugBuild)
        {
            adID = "ca-app-pub-3940256099942544/5224354917";
        } else {
            adID = "YOUR_REWARDED_AD_UNIT_ID";
        }
        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, adID);
    }

    private void OnVideoRewarded(object value, EventArgs args)
    {
        if (onVideoRewarded != null)
            onVideoRewarded();

        // Cleared after one use, so a later reward does not rerun a callback set for an earlier
        // video.
        onVideoRewarded = null;
    
        FetchRewarded();
    }

    private void OnFailedToLoad(object value, EventArgs args)
    {
        Debug.Log("AD FAILED TO LOAD: " + args.ToString() + " " + value.ToString());
    }

    private void OnAdLoaded(object value, EventArgs args)
    {
        Debug.Log("ON AD LOADED: " + args.ToString() + " " + value.ToString());
    }

    //event handler for rewarded video
    private void OnRewardedAdClosed(object value, EventArgs args)
    {
        FetchRewarded();
    }

    private void OnInterstitalWatched(object value, EventArgs args)
    {
        FetchInterstital();
        interstitial.Destroy();
    }

    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        Debug.LogWarning("HandleAdLoaded event received");
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.LogWarning("HandleFailedToReceiveAd event received with message: "+ args.Message);
    }

    public void HandleOnAdOpened(object sender, EventArgs args)
    {
        Debug.LogWarning("HandleAdOpened event received");
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        Debug.LogWarning("HandleAdClosed event received");
    }

    public void HandleOnAdLeavingApplication(object sender, EventArgs args)
    {
        Debug.LogWarning("HandleAdLeavingApplication event received");
    }
}
