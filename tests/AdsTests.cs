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
        var hud = SurvivalTests.ToTheShop();
        var shop = hud.GetComponent<SurvivalShop>();
        var video = shop.buttomsShop[4];

        Taps.Tap(hud, "Video");
        EngineLoop.RunFor(1f);
        Assert.Equal(0, shop.coinManager.currentCoin);
        Assert.True(video.interactable);
        Assert.False(RewardBasedVideoAd.Instance.IsLoaded());

        RewardBasedVideoAd.Instance.MakeReady();
        Taps.Tap(hud, "Video");
        Assert.Equal(50, shop.coinManager.currentCoin);
        Assert.False(video.interactable);
        Assert.Null(Singleton<AdsManager>.Instance.onVideoRewarded);

        RewardBasedVideoAd.Instance.MakeReady();
        RewardBasedVideoAd.Instance.Show();
        EngineLoop.RunFor(1f);
        Assert.Equal(50, shop.coinManager.currentCoin);
        Assert.Equal("50", shop.textCoinShop.text);
    }
}
