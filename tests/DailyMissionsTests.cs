/*
 * Checks that daily missions drawn when a level starts are ticked by that level and paid from the
 * menu. A level start draws three mission ids into the PlayerPrefs keys Mission1 to Mission3. A
 * kill in the level then counts toward some of them, and loading MainMenu rebuilds the menu
 * through the registered builder so its cards can be read. CheckReward opens the reward popup and
 * each TakeReward moves it on. The second test skips the level and writes the saved state straight
 * into PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DailyMissionsTests : EngineTest
{
    /// <summary>
    /// Indexed by mission id, so index 0 is a filler and ids 1 to 5 map straight to a name; the
    /// second test also uses these names as PlayerPrefs keys.
    /// </summary>
    static readonly string[] names = { "none", "finishLevel", "playMatch", "killZombies", "killBoss", "collectCoins" };

    // The menu as its scene joins the three parts: the missions, their saved data and three cards.
    static DailyMissions BuildMenu()
    {
        // Built inactive so every field below is set before DailyMissions and DailyMissionData
        // wake.
        var root = Scene.Object("DailyMissions", null, false);
        var missions = root.AddComponent<DailyMissions>();
        var data = root.AddComponent<DailyMissionData>();
        // Five missions with ids 1 to 5, each done after one tick, paying 10 times its id in
        // reward1 and its id in reward2; id 4, for example, pays 40 and 4, which is what the
        // balance checks later add up.
        missions.missions = Enumerable.Range(1, 5).Select(id => new DailyMissions.Missions
        {
            missionID = id, missionName = names[id], missionInfo = "info" + id, missionInfo2 = "more" + id,
            totalTick = 1, reward1 = 10 * id, reward2 = id
        }).ToArray();
        // The missions and their data point at each other, and the data gets the same name table
        // as the missions.
        missions.dailyMissionsData = data;
        missions.popUpReward = Scene.Object("PopUpReward", root, false);
        data.dailyMissions = missions;
        data.missionNames = names;
        data.warningMission = Scene.Object("Warning", root, false);
        // Card i is told to show slot i, so the test expects card i to show the id saved under
        // "Mission" plus (i + 1).
        missions.dailyMissionCards = Enumerable.Range(0, 3).Select(i =>
        {
            var card = Scene.Object("Card" + i, root).AddComponent<DailyMissionCard>();
            card.whichCardMission = i;
            card.dailyMissions = missions;
            card.titleText = Scene.Ui<Text>("Title", card.gameObject);
            card.missionText = Scene.Ui<Text>("Mission", card.gameObject);
            card.infoText = Scene.Ui<Text>("Info", card.gameObject);
            card.reward1Text = Scene.Ui<Text>("Reward1", card.gameObject);
            card.reward2Text = Scene.Ui<Text>("Reward2", card.gameObject);
            card.tickText = Scene.Ui<Text>("Tick", card.gameObject);
            card.progressBarTick = Scene.Ui<Image>("Bar", card.gameObject);
            card.fadeComplete = Scene.Object("Fade", card.gameObject, false);
            card.rewardInfo = Scene.Object("RewardInfo", card.gameObject, false);
            return card;
        }).ToArray();
        return missions;
    }

    // The level's mission counters as a campaign level joins them: MissionsManager with DailyMissionManager, its HUD icons,
    // and the zombie as a kill objective of the main mission.
    static void AddMissions(Health zombie)
    {
        // The HUD is woken before the managers; it has one panel and two icon images.
        var ui = Scene.Object("MissionUI", null, false).AddComponent<MissionUI>();
        ui.missionPanel = Scene.Object("Panel", ui.gameObject);
        ui.iconMission = Scene.Ui<Image>("Icon", ui.gameObject);
        ui.iconMission2 = Scene.Ui<Image>("Icon2", ui.gameObject);
        Scene.Activate(ui.gameObject);
        var missions = Scene.Object("Missions", null, false);
        missions.AddComponent<DailyMissionManager>().missionNames = names;
        // The main mission and both secondary missions each need 5 ticks, and one icon sprite is
        // given.
        missions.AddComponent<MissionsManager>().Also(m => { m.iconMissions = new Sprite[1]; m.tickRequiredSecondaryMission1 = m.tickRequiredSecondaryMission2 = 5; }).Set("tickRequiredMainMission", 5);
        Scene.Activate(missions);
        // autoSetup is on, so the zombie can join the main mission as a DEATH objective by itself.
        zombie.gameObject.AddComponent<MissionObjective>().Also(o => { o.objectiveType = MissionObjectiveType.DEATH; o.missionType = MissionType.MAIN; o.autoSetup = true; });
    }

    [Fact]
    public void MissionsDrawnInTheMenuAreTickedByAKillInALevelAndClaimedForWhatTheCardsShow()
    {
        DailyMissions menu = null;
        // Loading MainMenu later runs this builder, which builds the currency labels and a fresh
        // menu and keeps it in menu for the checks.
        EngineLoop.RegisterScene("MainMenu", () => { MenuScene.Labels(); menu = BuildMenu(); Scene.Activate(menu.gameObject); });
        HeroControlTests.StartLevel(out var zombie);
        // A 0 in Mission1 means nothing was drawn, so drawn is left null and the NotNull check
        // fails.
        var drawn = PlayerPrefs.GetInt("Mission1") == 0 ? null : new[] { PlayerPrefs.GetInt("Mission1"), PlayerPrefs.GetInt("Mission2"), PlayerPrefs.GetInt("Mission3") };
        Assert.NotNull(drawn);
        // The draw has to include at least one id of 3 or more and one below 3. This test expects
        // only the first kind to be finished by a single zombie kill.
        Assert.Contains(drawn, id => id >= 3);
        Assert.Contains(drawn, id => id < 3);

        AddMissions(zombie);
        // Half a second lets the managers and the objective set up before the kill.
        EngineLoop.RunFor(0.5f);
        zombie.Damage(zombie.maxHP);
        SceneManager.LoadScene("MainMenu");
        EngineLoop.RunFor(0.1f);

        var data = menu.dailyMissionsData;
        for (int i = 0; i < 3; i++)
        {
            var card = menu.dailyMissionCards[i];
            Assert.Equal(names[drawn[i]], card.titleText.text);
            Assert.Equal((10 * drawn[i]).ToString(), card.reward1Text.text);
            // With totalTick 1, a mission the kill counted shows "1/1" and its fade; the others
            // show "0/1".
            Assert.Equal(drawn[i] >= 3 ? "1/1" : "0/1", card.tickText.text);
            Assert.Equal(drawn[i] >= 3, card.fadeComplete.activeSelf);
        }
        // The warning is expected while a finished mission is still unpaid.
        Assert.True(data.warningMission.activeSelf);

        data.CheckReward();
        Assert.False(data.warningMission.activeSelf);
        // Taps at most three times, since only three cards can pay, so the loop ends even if the
        // popup never closes.
        for (int taps = 0; menu.popUpReward.activeSelf && taps < 3; taps++) data.TakeReward();
        Assert.False(menu.popUpReward.activeSelf);
        EngineLoop.RunFor(0.5f);
        var paid = drawn.Where(id => id >= 3).ToArray();
        // Balances start at 500 coins and 20 cartridges. If the draw is {1, 4, 5}, paid is {4, 5},
        // coins reach 500 + 40 + 50 = 590 and cartridges 20 + 9 = 29.
        Assert.Equal(500 + paid.Sum(id => 10 * id), MenuScene.Balance("COIN"));
        Assert.Equal(20 + paid.Sum(), MenuScene.Balance("CARTRIDGE"));

        // A second claim in the same round must pay nothing and leave the paid cards marked with
        // their reward info.
        data.CheckReward();
        data.TakeReward();
        Assert.False(menu.popUpReward.activeSelf);
        EngineLoop.RunFor(0.5f);
        Assert.Equal(500 + paid.Sum(id => 10 * id), MenuScene.Balance("COIN"));
        for (int i = 0; i < 3; i++) Assert.Equal(drawn[i] >= 3, menu.dailyMissionCards[i].rewardInfo.activeSelf);
    }

    [Fact]
    public void WhenAllThreeAreClaimedEachPaysOnceAndTheNextClaimStartsANewRound()
    {
        // Slots 1 to 3 hold missions 3, 4 and 5, and each gets a count of 1 under its name, so all
        // three are finished without playing a level.
        for (int slot = 1; slot <= 3; slot++) { PlayerPrefs.SetInt("Mission" + slot, slot + 2); PlayerPrefs.SetInt(names[slot + 2], 1); }
        DailyMissions menu = null;
        MenuScene.Start(() => { menu = BuildMenu(); Scene.Activate(menu.gameObject); });
        var data = menu.dailyMissionsData;
        data.CheckReward();
        // The popup has to stay open for each of the three rewards, one tap each.
        for (int taps = 0; taps < 3; taps++) { Assert.True(menu.popUpReward.activeSelf); data.TakeReward(); }
        Assert.False(menu.popUpReward.activeSelf);
        // One more TakeReward after the popup has closed starts the new round.
        data.TakeReward();
        EngineLoop.RunFor(0.5f);
        // Coins are 500 + 30 + 40 + 50 = 620 and cartridges are 20 + 3 + 4 + 5 = 32, so each
        // mission paid exactly once.
        Assert.Equal(500 + 120, MenuScene.Balance("COIN"));
        Assert.Equal(20 + 12, MenuScene.Balance("CARTRIDGE"));
        // In the new round every card is back to "0/1" and the three saved reward slots are zero.
        Assert.All(menu.dailyMissionCards, c => Assert.Equal("0/1", c.tickText.text));
        Assert.Equal(new[] { 0, 0, 0 }, new[] { data.reward1, data.reward2, data.reward3 });
    }
}
