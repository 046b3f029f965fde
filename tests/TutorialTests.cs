/*
 * Runs a new account through the loading chain into the tutorial level, which a local builder
 * registers as the "cid_mald_0" scene. BuildTutorial lays the hero level and adds a tutorial root
 * that holds the balloon, the tutorial UI and its spawn triggers. The root is activated only after
 * every field is set. StartTutorial waits for that scene and for the first balloon's text. One
 * test closes the intro, skips, and follows the skip to the main menu and its host balloon. The
 * other lets the balloons time out while the hero is held.
 */
using GameSparks.Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : EngineTest, System.IDisposable
{
    /// <summary>
    /// Each test gets its own instance, so the flag is turned on and back off once per test.
    /// </summary>
    public TutorialTests() { Debug.rethrow = true; }
    public void Dispose() { Debug.rethrow = false; }

    // The tutorial level: the hero level with the tutorial's balloon, its close and skip buttons and its spawn triggers.
    static void BuildTutorial()
    {
        HeroControlTests.BuildLevel(100);
        // The root starts inactive; Unity wakes its components only at the activation at the end,
        // after all their fields are in place.
        var root = Scene.Object("Tutorial", null, false);
        var balloon = root.AddComponent<HosterBalloon>().Fill();
        // With a 1 s skip delay, the skip button appears well inside the 120 limit the first test
        // waits for.
        var tutorial = root.AddComponent<TutorialUI>().Fill().Also(t => t.delayButtomSkip = 1f);
        // Each of the three spawn triggers is set on the tutorial under its own name and gets its
        // own PoolySpawner.
        foreach (var trigger in new[] { "spawnZombieFirst", "spawnZombieBarrel", "spawnZombieGate" })
            tutorial.Set(trigger, Scene.Ui<SpawnTrigger>(trigger, root).Also(s => s.poolySpawner = s.gameObject.AddComponent<Ez.Pooly.PoolySpawner>()));
        tutorial.icon1 = Scene.Ui<IconChanger>("Icon1", root).Also(i => i.iconStructs = new InterfaceIconStruct[0]);
        tutorial.icon2 = Scene.Ui<IconChanger>("Icon2", root).Also(i => i.iconStructs = new InterfaceIconStruct[0]);
        // The first test finds this Close button by searching the banner's children and taps it.
        Scene.Ui<Button>("Close", balloon.fullBanner).onClick.AddListener(tutorial.BacktoPlay);
        balloon.skipButtom.AddComponent<Button>().onClick.AddListener(tutorial.SkipTutorial);
        Scene.Activate(root);
    }

    // A new account starts: the loading chain opens the tutorial level and its first balloon shows.
    static HosterBalloon StartTutorial()
    {
        PlayerPrefs.SetInt("Terms", 1);
        LoadingScene.Register();
        HeroControlTests.RegisterAssets();
        var hero = Resources.Load<GameObject>("Hero").GetComponent<CharModel>();
        hero.teamColors = new Color[3];
        hero.cursor.AddComponent<SpriteRenderer>();
        EngineLoop.RegisterScene("cid_mald_0", BuildTutorial);
        // The main menu is registered here because skipping the tutorial loads it.
        CampaignScenes.RegisterMainMenu();
        SceneManager.LoadScene(LoadingScene.Name);
        // Waits, up to the 3000 limit, until the loading chain has made the tutorial scene the
        // active one.
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "cid_mald_0", 3000));

        var balloon = Object.FindObjectOfType<HosterBalloon>();
        Assert.True(EngineLoop.RunUntil(() => balloon.ballonText.activeSelf, 600));
        return balloon;
    }

    [Fact]
    public void ANewAccountPlaysTheFirstStepsSkipsAndTheNextStartOpensTheMainMenuWithItsHost()
    {
        var balloon = StartTutorial();
        Assert.Equal("Zombies are coming! Learn the basics here, then clear the street.", balloon.textBanner.text);
        // Closing the intro banner moves the balloon on to the move instruction and shows the move
        // control.
        balloon.fullBanner.GetComponentInChildren<Button>().OnPointerClick(null);
        Assert.Equal("Drag the left stick to move.", balloon.textBannerIcon.text);
        Assert.True(Object.FindObjectOfType<TutorialUI>().moveControl.activeSelf);

        Assert.True(EngineLoop.RunUntil(() => balloon.skipButtom.activeSelf, 120));
        balloon.skipButtom.GetComponent<Button>().OnPointerClick(null);
        // Skipping records the completed tutorial in the game server's data for player P0001.
        Assert.Equal("true", GameServer.Get("players.P0001.scriptData.tutorialCompleted"));
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 3000));
        // One more frame runs after the main menu becomes active, before its host balloon is
        // checked.
        EngineLoop.Frame();
        var host = Object.FindObjectOfType<MainTutorial>();
        Assert.True(host.ballonHoster.activeSelf);
        host.CloseHoster(host.ballonHoster);
        // Closing the host balloon clears the alert handler's first-time flag.
        Assert.False(Singleton<AlertHandler>.Instance.mainMenuFirstTime);
    }

    // The first balloon left open times out into the second, which keeps the hero still until it closes itself.
    [Fact]
    public void AFirstBalloonLeftOpenGivesWayToTheSecondWhichHoldsTheHeroUntilItTimesOut()
    {
        var balloon = StartTutorial();
        var hero = Object.FindObjectOfType<HudManager>().charControler;
        hero.activeChar = false; // held by the balloon, as IESkipPopUp holds it
        // No tap is made here, so the icon balloon must appear on its own.
        Assert.True(EngineLoop.RunUntil(() => balloon.ballonIcon.activeSelf, 600));
        Assert.Equal("Drag the left stick to move.", balloon.textBannerIcon.text);
        // After one more frame the hero must still be held.
        EngineLoop.Frame();
        Assert.False(hero.activeChar);
        // The balloon closes itself, and the hero is active again afterwards.
        Assert.True(EngineLoop.RunUntil(() => !balloon.ballonIcon.activeSelf, 600));
        Assert.True(hero.activeChar);
    }
}
