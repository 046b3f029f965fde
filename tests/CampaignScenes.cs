using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>The main menu's campaign screens and a campaign level, built as their scenes join them.</summary>
internal static class CampaignScenes
{
    internal const string Harbour = "5d3000000000000000000a02";

    /// <summary>
    /// Gives each unset public UI field (Text, Image, Button...), GameObject and Sprite an object of its own, as a
    /// scene links one to each: GameObjects start hidden; arrays hold three (eight sprites), each with an Image.
    /// </summary>
    internal static T Fill<T>(this T c) where T : Component
    {
        foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            bool many = f.FieldType.IsArray;
            var type = many ? f.FieldType.GetElementType() : f.FieldType;
            if (f.GetValue(c) != null || !(type == typeof(Sprite) || type == typeof(GameObject) || type.Namespace == "UnityEngine.UI")) continue;
            var values = System.Array.CreateInstance(type, many ? (type == typeof(Sprite) ? 8 : 3) : 1);
            for (int i = 0; i < values.Length; i++)
                values.SetValue(type == typeof(Sprite) ? new Sprite { name = f.Name + i }
                    : type == typeof(GameObject) ? Scene.Object(f.Name + i, c.gameObject, many).Also(g => { if (many) g.AddComponent<Image>(); })
                    : (object)Scene.Object(f.Name + i, c.gameObject).AddComponent(type), i);
            f.SetValue(c, many ? values : values.GetValue(0));
        }
        return c;
    }

    /// <summary>
    /// The main menu: its tutorial host, the Harbour and Mall campaign buttons (Harbour found first), the map screen
    /// with the Harbour map's three level buttons, and the pre-level screen whose play and night buttons open the
    /// "Level" scene offline.
    /// </summary>
    internal static void RegisterMainMenu()
    {
        var map = Scene.Object("Map", null, false);
        map.AddComponent<MainMapStars>().buttonParent = Scene.Object("Buttons", map);
        for (int i = 0; i < 3; i++)
            Scene.Object("Level" + i, map.transform.GetChild(0).gameObject).Also(b => b.AddComponent<Button>()).AddComponent<LevelButton>().Fill();
        EngineLoop.RegisterResource("Campaign_Maps/Map_Harbour", map);

        EngineLoop.RegisterScene("MainMenu", () =>
        {
            var root = Scene.Object("MainMenu", null, false);
            root.AddComponent<MainMenuControl>().Fill();
            root.AddComponent<MainTutorial>().Fill();
            var pre = Scene.Object("PreLevel", root, false).AddComponent<PreLevelMenu>().Fill();
            var open = pre.gameObject.AddComponent<OpenMatchButton>().Also(o => { o.sceneName = "Level"; o.isOfflineMode = true; });
            Scene.Ui<Button>("Play", pre.gameObject).onClick.AddListener(() => { pre.SetNight(0); open.OpenMatch(); });
            pre.buttonNight.onClick.AddListener(() => { pre.SetNight(1); open.OpenMatch(); });
            var screen = Scene.Object("MapScreen", root, false).AddComponent<MapScreen>();
            screen.mapPanel = Scene.Object("MapPanel", screen.gameObject).transform;
            screen.prelevelScreen = pre.gameObject;
            screen.mapScreen = screen.gameObject;
            screen.Fill();
            foreach (int number in new[] { 1, 0 })
            {
                var button = Scene.Object("CampaignButton" + number, root).AddComponent<CampaignButton>().Fill();
                button.data = button.gameObject.AddComponent<CampaignData>().Also(d => d.campaignNumber = number);
                button.mapScreen = screen;
                button.gameObject.AddComponent<Button>().onClick.AddListener(button.OnClick);
            }
            Scene.Activate(root);
        });
    }

    /// <summary>
    /// The campaign level: the hero level with the mission HUD, the end, trial and death screens, the missions
    /// (a one-kill time trial at night, 2 s for a timed mission) and the zombie as a main objective.
    /// </summary>
    internal static void RegisterLevel()
    {
        HeroControlTests.RegisterAssets();
        EngineLoop.RegisterScene("Level", () =>
        {
            var zombie = HeroControlTests.BuildLevel(10, root =>
            {
                var hud = root.GetComponent<HudManager>().Fill();
                hud.soundScene = root.GetComponent<SoundScene>();
                root.AddComponent<MissionUI>().Fill();
                root.AddComponent<PlayerRewards>().Fill();
                root.AddComponent<GameOverUI>().Fill();
                root.AddComponent<CoinManager>().Fill();
                hud.trialUI = root.AddComponent<TrialUI>().Fill();
                hud.videoTimeUI = root.AddComponent<VideoTimeUI>().Fill().Also(v => v.delayDeathHud = 3f);
            });
            var missions = Scene.Object("Missions", null, false);
            missions.AddComponent<DailyMissionManager>().missionNames = new[] { "none", "finishLevel", "playMatch", "killZombies", "killBoss", "collectCoins" };
            missions.AddComponent<MissionsManager>().Fill().Also(m => { m.trialMission = ObjectiveType.KILL_ALL; m.tickRequiredTrial = 1; m.timeRequired = 2f; });
            Scene.Activate(missions);
            zombie.gameObject.AddComponent<MissionObjective>().Also(o => { o.objectiveType = MissionObjectiveType.DEATH; o.missionType = MissionType.MAIN; o.autoSetup = true; });
        });
    }

    /// <summary>Taps the campaign button; returns the map's level buttons once they have started.</summary>
    internal static LevelButton[] OpenMap()
    {
        Object.FindObjectOfType<CampaignButton>().GetComponent<Button>().OnPointerClick(null);
        EngineLoop.Frame();
        return Object.FindObjectOfType<MainMapStars>().buttons;
    }

    /// <summary>Chooses the map's first (or given) level and taps the play or night button; returns the level's HUD once the hero has control.</summary>
    internal static HudManager PlayFirstLevel(bool night, int level = 0)
    {
        OpenMap()[level].ButtonEnter();
        var pre = Object.FindObjectOfType<PreLevelMenu>();
        (night ? pre.buttonNight : pre.transform.Find("Play").GetComponent<Button>()).OnPointerClick(null);
        HudManager hud = null;
        EngineLoop.RunUntil(() => (hud = Object.FindObjectOfType<HudManager>()) != null && hud.charControler != null && hud.charControler.activeChar, 900);
        return hud;
    }
}
