/*
 * Runs the game's loading chain from its scene for several account states prepared beforehand: the
 * Terms flag in PlayerPrefs, values set on GameServer, and whether GameServer is online. Each test
 * starts the scene with StartGame and runs frames until the active scene changes or a popup shows.
 * It then checks the scene reached, the AccountData singleton and the loading screen's progress
 * text.
 */
using GameSparks.Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LoadingTests : EngineTest
{
    /// <summary>
    /// Registers and loads the loading scene, runs one frame so its objects exist, and returns its
    /// LoadingScreen for the test to watch.
    /// </summary>
    static LoadingScreen StartGame()
    {
        LoadingScene.Register();
        SceneManager.LoadScene(LoadingScene.Name);
        EngineLoop.Frame();
        return Object.FindObjectOfType<LoadingScreen>();
    }

    /// <summary>
    /// True as soon as the chain has left the loading scene, whichever scene it went to; tests then
    /// assert which one.
    /// </summary>
    static bool SceneChanged() { return SceneManager.GetActiveScene().name != LoadingScene.Name; }

    [Fact]
    public void NewAccountAcceptsTheTermsAndTheChainOpensTheTutorial()
    {
        var loading = StartGame();
        Assert.True(EngineLoop.RunUntil(() => loading.terms.activeSelf, 600));
        // Clicking the terms panel's button accepts them, which lets the chain carry on to the
        // tutorial scene and clears firstLogin.
        loading.terms.GetComponentInChildren<Button>().OnPointerClick(null);

        Assert.True(EngineLoop.RunUntil(SceneChanged, 3000));
        Assert.Equal("cid_mald_0", SceneManager.GetActiveScene().name);
        Assert.False(Singleton<AccountData>.Instance.firstLogin);
    }

    [Fact]
    public void ReturningAccountWithTheTutorialDoneOpensTheMainMenu()
    {
        // Terms already accepted, so the chain does not stop at the panel.
        PlayerPrefs.SetInt("Terms", 1);
        GameServer.Set("players.P0001.scriptData.tutorialCompleted", "true");
        StartGame();

        Assert.True(EngineLoop.RunUntil(SceneChanged, 3000));
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.True(Singleton<AccountData>.Instance.tutorialCompleted);
    }

    [Fact]
    public void AnAccountWithNoStoredLevelLoadsAtLevelOneAndAFailedReloadKeepsItsData()
    {
        PlayerPrefs.SetInt("Terms", 1);
        GameServer.Set("players.P0001.scriptData.tutorialCompleted", "true");
        GameServer.Set("players.P0001.displayName", "Ana");
        // No stored level on the server; the account still reads level 1 once the menu opens.
        GameServer.Set("players.P0001.level", null);
        StartGame();

        Assert.True(EngineLoop.RunUntil(SceneChanged, 3000));
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Singleton<AccountData>.Instance.level);

        // With the server offline, Refresh cannot load; half a second later the display name read
        // earlier is still present.
        GameServer.Online = false;
        Singleton<AccountData>.Instance.Refresh();
        EngineLoop.RunFor(0.5f);
        Assert.Equal("Ana", Singleton<AccountData>.Instance.displayName);
    }

    [Fact]
    public void WithoutAcceptedTermsTheChainStopsAtThePanel()
    {
        var loading = StartGame();
        // Thirty seconds of frames with no click: the chain never leaves the panel and progress
        // stays at 0%.
        EngineLoop.RunFor(30f);

        Assert.Equal(LoadingScene.Name, SceneManager.GetActiveScene().name);
        Assert.True(loading.terms.activeSelf);
        Assert.Equal("0%", loading.feedbackText.text);
    }

    [Fact]
    public void ANewerServerDatabaseAsksToUpdateAndStops()
    {
        PlayerPrefs.SetInt("Terms", 1);
        // With the server's database version set to 2, the chain shows the question popup and
        // halts at 20% without changing scene.
        GameServer.Set("properties.SYSTEM.DatabaseVersion", 2);
        StartGame();
        EngineLoop.RunFor(30f);

        Assert.Equal(LoadingScene.Name, SceneManager.GetActiveScene().name);
        Assert.True(Modals.Instance.questionPopup.gameObject.activeSelf);
        Assert.Equal("20%", Object.FindObjectOfType<LoadingScreen>().feedbackText.text);
    }

    [Fact]
    public void FailedDeviceAuthenticationShowsTheWarning()
    {
        PlayerPrefs.SetInt("Terms", 1);
        // Offline from the start, so device authentication fails: GS stays unauthenticated and the
        // warning popup shows over the loading scene.
        GameServer.Online = false;
        StartGame();

        Assert.True(EngineLoop.RunUntil(() => Modals.Instance.warningPopup.gameObject.activeSelf, 600));
        Assert.Equal(LoadingScene.Name, SceneManager.GetActiveScene().name);
        Assert.False(GameSparks.Core.GS.Authenticated);
    }
}
