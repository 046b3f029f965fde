using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A multiplayer match scene as its scene file joins it: the HUD, the match with its matchmaking, team formation and
/// results screens, spawns, the bot handler and PUN's room finder; MainMenu holds the button that opens it.
/// </summary>
internal static class MatchScene
{
    internal const string Name = "Match";

    /// <summary>Starts the game, taps the menu's match button and returns the match once its scene is active.</summary>
    internal static MultiplayerMatch Open(int players = 4, bool teams = true, string modeName = "2x2")
    {
        EngineLoop.RegisterScene("MainMenu", () => Scene.Object("PlayButton").AddComponent<OpenMatchButton>().sceneName = Name);
        HeroControlTests.StartToMainMenu();
        HeroControlTests.RegisterAssets();
        RegisterBot();
        EngineLoop.RegisterScene(Name, () => Build(players, teams, modeName));
        Object.FindObjectOfType<OpenMatchButton>().OpenMatch();
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == Name, 60));
        return Object.FindObjectOfType<MultiplayerMatch>();
    }

    static void Build(int players, bool teams, string modeName)
    {
        var special = HeroControlTests.BuildHud().GetComponent<SpecialUI>();
        special.ultimateIconChanger = Scene.Ui<IconChanger>("IconUltimate", special.gameObject).Also(i => i.iconStructs = new InterfaceIconStruct[0]);
        special.specialIconChanger = Scene.Ui<IconChanger>("IconSpecialSkill", special.gameObject).Also(i => i.iconStructs = new InterfaceIconStruct[0]);
        var camera = Camera.main.gameObject;
        camera.AddComponent<SmoothFollow>();
        camera.AddComponent<ClearSight>();

        var ui = Scene.Object("MultiplayerUI", null, false).AddComponent<MultiplayerUI>();
        ui.matchMakingPanel = Scene.Object("MatchMakingPanel", ui.gameObject, false);
        ui.searchingPanel = Scene.Object("SearchingPanel", ui.gameObject, false);
        ui.multiplayerUI = Scene.Object("MatchHud", ui.gameObject, false);
        ui.gameUI = Scene.Object("GameUI", ui.gameObject, false);
        ui.timeCounter = Scene.Ui<Text>("TimeCounter", ui.gameObject);
        Scene.Activate(ui.gameObject);

        var matchmaking = Scene.Object("MatchmakingScreen", null, false).AddComponent<MatchmakingScreen>();
        matchmaking.countText = Scene.Ui<Text>("Count", matchmaking.gameObject);
        matchmaking.tipText = Scene.Ui<Text>("Tip", matchmaking.gameObject);
        Scene.Activate(matchmaking.gameObject);

        var formation = Scene.Object("TeamFormationScreen", null, false).AddComponent<TeamFormationScreen>();
        formation.leaveButton = Scene.Object("Leave", formation.gameObject);
        formation.modeName = Scene.Ui<Text>("Mode", formation.gameObject);
        formation.feedbackText = Scene.Ui<Text>("Feedback", formation.gameObject);
        formation.playersNameT1 = Slots(formation.gameObject, "T1", players);
        formation.playersNameT2 = Slots(formation.gameObject, "T2", players);
        formation.heroesT1 = formation.playersNameT1.Select(Icon).ToArray();
        formation.heroesT2 = formation.playersNameT2.Select(Icon).ToArray();
        Scene.Activate(formation.gameObject);
        Scene.Object("ResultsScreen").AddComponent<ResultsScreen>();

        var spawns = Scene.Object("SpawnHandler").AddComponent<SpawnHandler>();
        spawns.teamSpawns = Enumerable.Range(0, players + 1).Select(i => Scene.Object("TeamSpawn" + i).Also(s => s.transform.position = new Vector3(10f * i, 0f, 0f)).transform).ToArray();
        spawns.randomSpawns = spawns.teamSpawns;
        var bots = Scene.Object("BotHandler", null, false).AddComponent<MultiplayerBotHandler>();
        bots.botPrefab = Resources.Load<GameObject>("HeroBot");
        bots.spawnHandler = spawns;
        bots.bots = new BotControl[0];
        Scene.Activate(bots.gameObject);

        Scene.Object("ConnectAndJoinRandom").AddComponent<ConnectAndJoinRandom>();
        var match = Scene.Object("MultiplayerMatch", null, false);
        match.AddComponent<PhotonView>();
        match.AddComponent<MultiplayerMatch>().Also(m =>
        {
            m.modeName = modeName;
            m.cameraSmoothFollow = camera.GetComponent<SmoothFollow>();
            m.playersCountToFind = players;
            m.isTeamGame = teams;
        });
        Scene.Activate(match);
    }

    // Each name sits on a slot image inside its row; one row a player per team.
    static Text[] Slots(GameObject parent, string team, int players)
    {
        return Enumerable.Range(0, players).Select(i =>
        {
            var slot = Scene.Object(team + "Slot" + i, Scene.Object(team + "Row" + i, parent));
            slot.AddComponent<Image>();
            return Scene.Ui<Text>("Name", slot);
        }).ToArray();
    }

    static IconChanger Icon(Text name)
    {
        var icon = Scene.Ui<IconChanger>("Hero", name.transform.parent.gameObject);
        icon.icon = icon.gameObject.AddComponent<Image>();
        icon.iconStructs = new[] { new InterfaceIconStruct { ID = new[] { "5c10000000000000000000a1", "5c10000000000000000000a2" }, iconImage = new Sprite() } };
        return icon;
    }

    /// <summary>The bot prefab: a hero body driven by BotControl, dressed by BotShuffle from the game's skins.</summary>
    static void RegisterBot()
    {
        var bot = HeroControlTests.HeroPrefab("HeroBot");
        bot.GetComponent<CharModel>().isBot = true;
        bot.AddComponent<BulletDetect>();
        var control = bot.AddComponent<BotControl>();
        control.states = new BotStates[0];
        control.wayPointList = new List<Transform>();
        var shuffle = bot.AddComponent<BotShuffle>();
        shuffle.heroesNames = new[] { "Ranger" };
        shuffle.skinMike = new[] { "5c10000000000000000000a1", "5c10000000000000000000a1", "5c10000000000000000000a1" };
        // Only the pistol's art is registered, so both weapons an easy bot draws are the pistol.
        shuffle.weaponID = new[] { "5ac7af81023aeb73f8bab4b2", "5ac7af81023aeb73f8bab4b2" };
        shuffle.skinPistol = shuffle.skinAssault = new[] { "5c20000000000000000000a1", "5c20000000000000000000a1", "5c20000000000000000000a1" };
        bot.AddComponent<BotLVL>().Also(l => { l.statusEasy = new StatusBot(); l.shotAmouts = new[] { 3, 5 }; });
        EngineLoop.RegisterResource("HeroBot", bot);
    }
}
