/*
 * Runs the campaign from the main menu that CampaignScenes builds: the Harbour button's star
 * count, the locked and open map levels, the pre-level play and night buttons, and the level with
 * its mission, end, trial and death screens. Saved stars are read back from the GameServer store
 * through Score, and time-trial records through PlayerPrefs. Start registers both scenes, reaches
 * the main menu and runs one frame so the menu has set itself up. Tests that need saved progress
 * write it to the server before calling Start.
 */
using System.Linq;
using GameSparks.Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static CampaignScenes;

public class CampaignTests : EngineTest, System.IDisposable
{
    public CampaignTests() { Debug.rethrow = true; }
    public void Dispose() { Debug.rethrow = false; }

    static void Start()
    {
        RegisterMainMenu();
        RegisterLevel();
        HeroControlTests.StartToMainMenu();
        EngineLoop.Frame();
    }

    /// <summary>
    /// Returns a level's saved stars as comma-joined flags; for example, "True,True,False" means
    /// the first two stars are earned.
    /// </summary>
    static string Score(int level) { return (string)GameServer.Get("players.P0001.playerData.campaign." + level + ".Score"); }

    [Fact]
    public void TheMapShowsStarsAndLocksOpensAnOpenLevelAndBeatenStarsUnlockTheNextNextStartToo()
    {
        Start();
        var button = Object.FindObjectOfType<CampaignButton>();
        Assert.Equal("Harbour", button.campaignName.text);
        // 0/9 means none of the map's three levels has any of its three stars.
        Assert.Equal("0/9", button.stars.text);
        Assert.False(Object.FindObjectOfType<MainTutorial>().ballonHoster.activeSelf);

        var levels = OpenMap();
        // Level 1 is locked, so entering it leaves the pre-level screen hidden. Level 0 opens that
        // screen and becomes the level to start.
        Assert.True(levels[1].lockIcon.activeSelf);
        levels[1].ButtonEnter();
        var pre = Object.FindObjectOfType<MapScreen>().prelevelScreen;
        Assert.False(pre.activeSelf);
        levels[0].ButtonEnter();
        Assert.True(pre.activeSelf);
        Assert.Equal(0, PlayerData.Instance.levelToStart.id);
        // The night trial stays off until the level has all three stars; the night test saves
        // "True,True,True" to turn it on.
        Assert.False(pre.GetComponent<PreLevelMenu>().buttonNight.interactable);

        // Saves level 0 as won with the first two stars.
        PlayerData.Instance.BeatLevel(Harbour, 0, 1, true, true, false);
        EngineLoop.Frame();
        Assert.Equal("True,True,False", Score(0));

        // Reset followed by a second Start rebuilds everything from the saved score: 2/9 stars,
        // level 1 unlocked, level 2 still locked, and level 0's first two star images filled.
        EngineLoop.Reset();
        Start();
        Assert.Equal("2/9", Object.FindObjectOfType<CampaignButton>().stars.text);
        // CampaignButton0 has campaign number 0, which is Mall. Harbour is the campaign that
        // FindObjectOfType returns first.
        Assert.Equal("Mall", GameObject.Find("CampaignButton0").GetComponent<CampaignButton>().campaignName.text);
        Assert.Equal(2, Object.FindObjectOfType<MainMenuControl>().totalStarts);
        levels = OpenMap();
        Assert.False(levels[1].lockIcon.activeSelf);
        Assert.True(levels[2].lockIcon.activeSelf);
        Assert.Equal(levels[0].filledStarSprite, levels[0].stars[1].GetComponent<UnityEngine.UI.Image>().sprite);
        Assert.Equal(levels[0].emptyStarSprite, levels[0].stars[2].GetComponent<UnityEngine.UI.Image>().sprite);
    }

    [Fact]
    public void AChosenLevelPlaysOfflineAndAWinShowsTheStarsAndHandsOverTheCoins()
    {
        Start();
        // The play button, not the night one, opens the Level scene offline at night 0. The
        // one-kill mission shows 0/1.
        var hud = PlayFirstLevel(false);
        Assert.True(PhotonNetwork.offlineMode);
        Assert.Equal(0, hud.missionManager.night);
        Assert.Equal("0/1", hud.missionUI.missionText.text);
        hud.coinManager.currentCoin = 40;

        // Aiming up shoots the level's zombie, and its death completes the main objective and the
        // first star.
        HeroControlTests.Pad().SetAxis(CharControler.AimVertical, 1f);
        Assert.True(EngineLoop.RunUntil(() => hud.missionManager.star1Complete, 120));
        Assert.Equal("1/1", hud.missionUI.missionText.text);
        Assert.True(EngineLoop.RunUntil(() => hud.endingScreen.activeSelf, 400));
        Assert.Equal(hud.missionUI.starComplete, hud.missionUI.stars[0].sprite);
        Assert.NotEqual(hud.missionUI.starComplete, hud.missionUI.stars[1].sprite);
        Assert.Equal("40", hud.gameOverUI.textEndGold.text);
        // The 40 level coins appear on the end screen and move into the balance: 500 before, 540
        // after.
        Assert.True(EngineLoop.RunUntil(() => hud.coinManager.currentCoin == 0, 60));
        Assert.Equal(540, MenuScene.Balance("COIN"));
        Assert.Equal("True,False,False", Score(0));
        Assert.False(Modals.Instance.loadingPopup.gameObject.activeSelf);
        Assert.False(hud.faliedScreen.activeSelf);
    }

    [Fact]
    public void TheNightButtonStartsTheTimeTrialAndABeatenRecordIsSaved()
    {
        // Level 0 is saved with all three stars, which is what makes the night button
        // interactable.
        GameServer.Set("players.P0001.playerData.campaign", new[] { new System.Collections.Generic.Dictionary<string, object>
            { { "campaignID", Harbour }, { "levelID", 0L }, { "Score", "True,True,True" } } });
        Start();
        // A record of 500 s shows as 8:20.
        PlayerPrefs.SetFloat("bestTimeTrial0", 500f);
        OpenMap()[0].ButtonEnter();
        Assert.Equal("8:20", Object.FindObjectOfType<PreLevelMenu>().textRecord.text);
        Assert.True(Object.FindObjectOfType<PreLevelMenu>().buttonNight.interactable);

        var hud = PlayFirstLevel(true);
        Assert.Equal(1, hud.missionManager.night);
        Assert.True(hud.missionUI.timeTrialTextObj.activeSelf);
        // With two kills required, the survivor's tick makes 1/2 and the zombie's death supplies
        // the second.
        hud.missionManager.tickRequiredTrial = 2;
        var survivor = Scene.Object("Survivor", null, false).AddComponent<MissionObjective>();
        hud.missionManager.AddObjective(survivor);
        survivor.OnTick();
        Assert.Equal("1/2", hud.missionUI.missionText.text);
        HeroControlTests.Pad().SetAxis(CharControler.AimVertical, 1f);
        Assert.True(EngineLoop.RunUntil(() => hud.trialScreen.activeSelf, 600));
        Assert.False(hud.endingScreen.activeSelf);
        Assert.True(hud.trialUI.recordText.activeSelf);
        float best = PlayerPrefs.GetFloat("bestTimeTrial0");
        // The new time, under a second, replaced the 500 s record, and TimeTrial0 marks the trial
        // done for level 0.
        Assert.InRange(best, 0.01f, 1f);
        Assert.Equal(hud.missionManager.currentTimeTrial, best);
        Assert.Equal(1, PlayerPrefs.GetInt("TimeTrial0"));
    }

    // Branches the end rests on: a slower trial keeps the record; dying in the end delay after the goal is game over,
    // with the revive price out of reach, no coins handed over and no saved star lost.
    [Fact]
    public void ASlowerTrialKeepsTheRecordAndDyingAfterTheGoalIsGameOverWithoutCoins()
    {
        GameServer.Set("players.P0001.playerData.campaign", new[] { new System.Collections.Generic.Dictionary<string, object>
            { { "campaignID", Harbour }, { "levelID", 0L }, { "Score", "True,True,True" } } });
        Start();
        // No run can beat a 0.01 s record, so it stays and the new-record text stays hidden.
        PlayerPrefs.SetFloat("bestTimeTrial0", 0.01f);
        var hud = PlayFirstLevel(true);
        HeroControlTests.Pad().SetAxis(CharControler.AimVertical, 1f);
        Assert.True(EngineLoop.RunUntil(() => hud.trialScreen.activeSelf, 600));
        Assert.False(hud.trialUI.recordText.activeSelf);
        Assert.Equal(0.01f, PlayerPrefs.GetFloat("bestTimeTrial0"));

        // Returns to the menu for a day run of the same level.
        SceneManager.LoadScene("MainMenu");
        EngineLoop.Frame();
        hud = PlayFirstLevel(false);
        hud.coinManager.currentCoin = 40;
        HeroControlTests.Pad().SetAxis(CharControler.AimVertical, 1f);
        Assert.True(EngineLoop.RunUntil(() => hud.missionManager.star1Complete, 120));
        // The hero is killed after the first star. The revive screen then offers a paid revive
        // that 40 coins cannot buy, and the game-over screen follows.
        hud.charModel.health.Damage(1000);
        Assert.True(EngineLoop.RunUntil(() => hud.deathTimeScreen.activeSelf, 300));
        Assert.False(hud.videoTimeUI.moneyReviveButton.interactable);
        Assert.True(EngineLoop.RunUntil(() => hud.faliedScreen.activeSelf, 300));
        // After 6 s more there is still no end screen, the balance stays at 500 and the saved
        // three stars are untouched.
        EngineLoop.RunFor(6f);
        Assert.False(hud.endingScreen.activeSelf);
        Assert.Equal(500, MenuScene.Balance("COIN"));
        Assert.Equal("True,True,True", Score(0));
    }

    // Timed main missions: survive counts up to timeRequired (text refreshes leave it alone), finish counts down from it.
    [Fact]
    public void ASurviveMissionEndsAfterItsTimeAndAFinishMissionCountsDownFromItsTime()
    {
        GameServer.Set("metadata.Campaign.1.level.2.main_mission.type", "FINISH_TIME");
        // Levels 0 and 1 are saved with one star each, so levels 1 and 2 are open on the map.
        GameServer.Set("players.P0001.playerData.campaign", new[] { 0L, 1L }.Select(l => new System.Collections.Generic.Dictionary<string, object>
            { { "campaignID", Harbour }, { "levelID", l }, { "Score", "True,False,False" } }).ToArray());
        Start();
        var hud = PlayFirstLevel(false, 1);
        var missions = hud.missionManager;
        Assert.Equal(ObjectiveType.SURVIVE_TIME, missions.mainMission);
        // After 1 s the survive counter reads between 0.1 and 1, and five text refreshes must
        // leave it unchanged.
        EngineLoop.RunFor(1f);
        float seconds = missions.seconds;
        Assert.InRange(seconds, 0.1f, 1f);
        for (int i = 0; i < 5; i++) hud.missionUI.UpdateMissionText();
        Assert.Equal(seconds, missions.seconds);
        Assert.False(missions.star1Complete);
        // The mission completes when the count reaches timeRequired, which RegisterLevel sets to
        // 2, allowing one frame's overshoot up to 2.1.
        Assert.True(EngineLoop.RunUntil(() => missions.star1Complete, 600));
        Assert.InRange(missions.seconds, 2f, 2.1f);

        SceneManager.LoadScene("MainMenu");
        EngineLoop.Frame();
        missions = PlayFirstLevel(false, 2).missionManager;
        Assert.Equal(ObjectiveType.FINISH_TIME, missions.mainMission);
        // Finish time counts down from 2, so after 1 s it reads between 1 and 1.95.
        EngineLoop.RunFor(1f);
        Assert.InRange(missions.seconds, 1f, 1.95f);
    }

    [Fact]
    public void TheWalkIndicatorPointsFromItselfToTheCompletePoint()
    {
        var missions = Scene.Object("Missions", null, false).AddComponent<MissionsManager>()
            .Also(m => { m.mainMission = ObjectiveType.WALK_METERS; m.startMission = true; m.completePoint = Scene.Object("CompletePoint").transform; });
        // The complete point is at (10,0,0) and the arrow at (10,0,-10), so the arrow must face +z
        // toward it, tilted 90° about x, within 1°.
        missions.completePoint.position = new Vector3(10f, 0f, 0f);
        var finder = Scene.Object("FindEnd", null, false).AddComponent<CharFindEnd>().Also(f => { f.missionsManager = missions; f.findEndObj = Scene.Object("Arrow"); });
        finder.findEndObj.transform.position = new Vector3(10f, 0f, -10f);
        Scene.Activate(finder.gameObject);
        EngineLoop.Frame();
        Assert.True(Quaternion.Angle(Quaternion.LookRotation(Vector3.forward) * Quaternion.Euler(90f, 0f, 0f), finder.findEndObj.transform.rotation) < 1f);
    }

    [Fact]
    public void ADisabledCampaignMenuKeepsTheOtherBackButtonHandlers()
    {
        var menu = Scene.Object("CampaignMenu").AddComponent<CampaignMenu>();
        bool back = false;
        // This handler is added before the menu is disabled, and disabling the menu must not
        // remove it from onBackPressed.
        PhoneBackButton.Instance.onBackPressed += () => back = true;
        menu.gameObject.SetActive(false);
        PhoneBackButton.Instance.onBackPressed();
        Assert.True(back);
    }
}
