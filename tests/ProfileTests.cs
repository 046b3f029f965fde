/*
 * Builds a bare player profile panel into the MainMenu scene and checks it against the fame
 * balance on the GameServer. The first test covers the level and fame labels, the progress bar, a
 * level-up with its popup and rewards, and a fame debit larger than the balance. The second test
 * checks where the resources feedback's flying icons land, using the currency labels MenuScene
 * builds in each scene.
 */
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Server;
using Xunit;

public class ProfileTests : EngineTest, System.IDisposable
{
    public ProfileTests() { Debug.rethrow = true; }
    public void Dispose() { Debug.rethrow = false; }

    static PlayerProfile BuildProfile()
    {
        // All four fields are assigned before Scene.Activate, so the profile is fully wired when
        // it becomes active.
        var go = Scene.Object("Profile", null, false);
        var profile = go.AddComponent<PlayerProfile>();
        profile.levelText = Scene.Ui<Text>("Level", go);
        profile.fameText = Scene.Ui<Text>("Fame", go);
        profile.progressBar = Scene.Ui<Image>("Bar", go);
        profile.playerNameText = Scene.Ui<Text>("Name", go);
        Scene.Activate(go);
        return profile;
    }

    [Fact]
    public void TheProfileFollowsFameAndNameALevelUpShowsItsRewardsAndAnOverdrawnFameDebitIsRefused()
    {
        GameServer.Set("players.P0001.displayName", "Ana");
        PlayerProfile profile = null;
        MenuScene.Start(() => profile = BuildProfile());
        Assert.True(EngineLoop.RunUntil(() => profile.fameText.text == "0/100", 120));
        Assert.Equal(new[] { "1", "Ana" }, new[] { profile.levelText.text, profile.playerNameText.text });

        var currencies = Singleton<CurrencyManager>.Instance;
        currencies.GrantCurrency(60, CurrencyType.FAME);
        Assert.True(EngineLoop.RunUntil(() => profile.fameText.text == "60/100", 60));
        // 60 of 100 fame gives a fill of 0.6, compared to three decimal places.
        Assert.Equal(0.6f, profile.progressBar.fillAmount, 3);

        // 60 more makes 120 fame, past the 100 of level 1. Level 2 follows with 120 - 100 = 20 of
        // its 250, and the 100-coin reward takes the balance from 500 to 600.
        currencies.GrantCurrency(60, CurrencyType.FAME);
        var popup = Modals.Instance.levelUpPopup;
        Assert.True(EngineLoop.RunUntil(() => popup.gameObject.activeSelf, 60));
        Assert.Equal(new[] { "2", "100", "5" }, new[] { popup.levelText.text, popup.coinReward.text, popup.cartridgeReward.text });
        Assert.True(EngineLoop.RunUntil(() => profile.fameText.text == "20/250", 60));
        Assert.Equal("2", profile.levelText.text);
        Assert.Equal(600, MenuScene.Balance("COIN"));

        EngineLoop.Frame();
        popup.transform.Find("CloseButton").GetComponent<Button>().OnPointerClick(null);
        Assert.False(popup.gameObject.activeSelf);
        var feedback = Modals.Instance.resourcesFeedback;
        Assert.True(EngineLoop.RunUntil(() => MenuScene.Landed(feedback, CurrencyType.COIN) && MenuScene.Landed(feedback, CurrencyType.CARTRIDGE), 120));

        // 21 exceeds the 20 fame held, so the debit is refused and both the balance and the label
        // stay at 20.
        currencies.ConsumeCurrency(21, CurrencyType.FAME);
        EngineLoop.RunFor(0.5f);
        Assert.Equal(20, MenuScene.Balance("FAME"));
        Assert.Equal("20/250", profile.fameText.text);
    }

    [Fact]
    public void TheFlyingCurrencyLandsOnTheLabelsOfTheSceneThatShowsItAndOtherCurrenciesFlyToTheCoins()
    {
        MenuScene.Start(() => { });
        var feedback = Modals.Instance.resourcesFeedback;
        Modals.ShowResourcesFeedback(Vector3.zero, CurrencyType.CARTRIDGE);
        Assert.True(EngineLoop.RunUntil(() => MenuScene.Landed(feedback, CurrencyType.CARTRIDGE), 120));

        EngineLoop.RegisterScene("Shop", MenuScene.Labels);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Shop");
        EngineLoop.Frame();
        // Moves this scene's label icons 200 units down, so a landing can only match the Shop
        // labels and not the spots MainMenu's labels had.
        foreach (var label in Object.FindObjectsOfType<CurrencyLabel>()) label.icon.position += Vector3.down * 200;
        EngineLoop.RunFor(2f);
        Modals.ShowResourcesFeedback(Vector3.zero, CurrencyType.CARTRIDGE);
        // SODA has no label of its own, and its icon is expected on the coin label.
        Modals.ShowResourcesFeedback(Vector3.one, CurrencyType.SODA);
        Assert.True(EngineLoop.RunUntil(() => MenuScene.Landed(feedback, CurrencyType.CARTRIDGE) && MenuScene.Landed(feedback, CurrencyType.COIN), 120));
    }
}
