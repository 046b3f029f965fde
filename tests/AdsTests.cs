/*
 * Checks the two ad paths against the ad objects' ready state. The survival shop's video button
 * pays 50 coins only when a rewarded video is loaded, and only once. Closing the royale results
 * shows an interstitial only when one is loaded, and requests a new one either way.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class AdsTests : EngineTest, System.IDisposable
{
    public AdsTests() { Debug.rethrow = true; }
    public void Dispose() { Debug.rethrow = false; }

    [Fact]
    public void WithNoAdLoadedTheShopVideoPaysNothingAndAReadyVideoPaysOnce()
    {
        // ToTheShop reaches the survival shop, and button 4 is its video button.
        var hud = SurvivalTests.ToTheShop();
        var shop = hud.GetComponent<SurvivalShop>();
        var video = shop.buttomsShop[4];

        // With nothing loaded, the tap pays nothing and the button stays usable for a later try.
        Taps.Tap(hud, "Video");
        EngineLoop.RunFor(1f);
        Assert.Equal(0, shop.coinManager.currentCoin);
        Assert.True(video.interactable);
        Assert.False(RewardBasedVideoAd.Instance.IsLoaded());

        // Once a video is ready, the tap pays 50, disables the button and clears the manager's
        // reward callback.
        RewardBasedVideoAd.Instance.MakeReady();
        Taps.Tap(hud, "Video");
        Assert.Equal(50, shop.coinManager.currentCoin);
        Assert.False(video.interactable);
        Assert.Null(Singleton<AdsManager>.Instance.onVideoRewarded);

        // A second reward after the callback is cleared must not pay again, so the balance and the
        // shop text stay at 50.
        RewardBasedVideoAd.Instance.MakeReady();
        RewardBasedVideoAd.Instance.Show();
        EngineLoop.RunFor(1f);
        Assert.Equal(50, shop.coinManager.currentCoin);
        Assert.Equal("50", shop.textCoinShop.text);
    }

    [Fact]
    public void ClosingTheResultsShowsNoInterstitialWhileNoneIsLoadedAndShowsAReadyOne()
    {
        HeroControlTests.StartToMainMenu();
        // The results screen is built by hand, with a rewards panel that the close must activate.
        var results = Scene.Object("RoyaleResults", null, false).AddComponent<RoyaleResults>();
        results.panel = Scene.Object("Panel", results.gameObject);
        results.panelRewards = Scene.Object("Rewards", results.gameObject, false);
        Taps.Bind("Close", results.gameObject, results.CloseMatch);
        Scene.Activate(results.gameObject);
        var ads = Singleton<AdsManager>.Instance;
        int shown = 0;
        System.EventHandler<System.EventArgs> opened = (sender, args) => shown++;

        // This is the interstitial held before the close. A close with nothing loaded replaces it
        // with a new one, so the next handler goes on the new interstitial.
        var fetched = ads.interstitial;
        fetched.OnAdOpening += opened;
        Taps.Tap(results, "Close");
        Assert.Equal(0, shown);
        Assert.True(results.panelRewards.activeSelf);
        Assert.NotSame(fetched, ads.interstitial);

        ads.interstitial.OnAdOpening += opened;
        // A ready interstitial opens on close, and showing it leaves it no longer loaded.
        ads.interstitial.MakeReady();
        Taps.Tap(results, "Close");
        Assert.Equal(1, shown);
        Assert.False(ads.interstitial.IsLoaded());
    }
}
