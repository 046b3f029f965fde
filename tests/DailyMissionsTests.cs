using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DailyMissionsTests : EngineTest
{
    static readonly string[] names = { "none", "finishLevel", "playMatch", "killZombies", "killBoss", "collectCoins" };

    // The menu as its scene joins the three parts: the missions, their saved data and three cards.
    static DailyMissions BuildMenu()
    {
        var root = Scene.Object("DailyMissions", null, false);
        var missions = root.AddComponent<DailyMissions>();
        var data = root.AddComponent<DailyMissionData>();
        missions.missions = Enumerable.Range(1, 5).Select(id => new DailyMissions.Missions
        {
            missionID = id, missionName = names[id], missionInfo = "info" + id, missionInfo2 = "more" + id,
            totalTick = 2, reward1 = 10 * id, reward2 = id
        }).ToArray();
        missions.dailyMissionsData = data;
        missions.popUpReward = Scene.Object("PopUpReward", root, false);
        data.dailyMissions = missions;
        data.missionNames = names;
        data.warningMission = Scene.Object("Warning", root, false);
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

    [Fact]
    public void MissionsAreDrawnAdvancedInGameAndReadBackAfterARestart()
    {
        Random.InitState(7);
        EngineLoop.RegisterScene("MainMenu", () => Scene.Activate(BuildMenu().gameObject));
        EngineLoop.RegisterScene("Level", () => Scene.Activate(Scene.Object("Missions", null, false).AddComponent<DailyMissionManager>().Also(m => m.missionNames = names).gameObject));

        SceneManager.LoadScene("MainMenu");
        EngineLoop.Frame();
        var menu = Object.FindObjectOfType<DailyMissions>();
        var drawn = menu.listMissions.Select(m => m.missionID).ToArray();
        Assert.Equal(new[] { drawn[0], drawn[1], drawn[2] }, new[] { PlayerPrefs.GetInt("Mission1"), PlayerPrefs.GetInt("Mission2"), PlayerPrefs.GetInt("Mission3") });
        Assert.All(menu.dailyMissionCards, c => Assert.Equal("0/2", c.tickText.text));
        Assert.Contains(drawn, id => id >= 3);
        Assert.Contains(drawn, id => id < 3);

        SceneManager.LoadScene("Level");
        EngineLoop.Frame();
        var manager = Object.FindObjectOfType<DailyMissionManager>();
        manager.SaveTick();
        manager.SaveTick();

        SceneManager.LoadScene("MainMenu");
        EngineLoop.Frame();
        menu = Object.FindObjectOfType<DailyMissions>();
        Assert.Equal(drawn, menu.listMissions.Select(m => m.missionID).ToArray());
        for (int i = 0; i < 3; i++)
        {
            var card = menu.dailyMissionCards[i];
            bool counts = drawn[i] >= 3;
            Assert.Equal(names[drawn[i]], card.titleText.text);
            Assert.Equal(counts ? "2/2" : "0/2", card.tickText.text);
            Assert.Equal(counts ? 1f : 0f, card.progressBarTick.transform.localScale.x);
            Assert.Equal(counts, card.fadeComplete.activeSelf);
        }
        Assert.True(menu.dailyMissionsData.warningMission.activeSelf);

        var data = menu.dailyMissionsData;
        while (data.reward1 == 1 || data.reward2 == 1 || data.reward3 == 1) data.TakeReward();
        data.TakeReward();
        for (int i = 0; i < 3; i++) Assert.Equal(drawn[i] >= 3, menu.dailyMissionCards[i].rewardInfo.activeSelf);
    }
}
