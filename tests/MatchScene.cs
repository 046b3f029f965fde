/*
 * Builds a Photon match scene for the match tests. Open seeds Random, runs to the main menu,
 * registers the hero assets and the hero and bot prefabs, and registers Build as the Match scene.
 * It then clicks a PlayButton carrying OpenMatchButton and waits for the scene, and for MatchFSM
 * to reach STARTED when a mode is given. Build creates each screen inactive, fills its fields and
 * then activates it. Last comes the match manager, which the mode callback can add to before it
 * wakes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A multiplayer match scene as its scene file joins it: the HUD, the match with its matchmaking, team formation and
/// results screens, spawns, the bot handler and PUN's room finder; MainMenu's play button opens it.
/// </summary>
internal static class MatchScene
{
    internal const string Name = "Match";

    /// <summary>
    /// Starts the game and taps the menu's play button. mode adds the game mode to the match manager and may place more;
    /// with a mode the match is played and is returned once it has started. spawns are the team spawns, the last one also
    /// the bots' and respawns' (by default one a player and one more, 10 m apart).
    /// </summary>
    internal static MultiplayerMatch Open(int players = 4, bool teams = true, System.Action<GameObject> mode = null, params Vector3[] spawns)
    {
        // Fixed seed, so random picks repeat from run to run.
        Random.InitState(1);
        HeroControlTests.StartToMainMenu();
        HeroControlTests.RegisterAssets();
        RegisterPrefabs();
        // Default spawns are players + 1 points along x, 10 m apart; with 2 players that is x 0,
        // 10 and 20.
        if (spawns.Length == 0) spawns = Enumerable.Range(0, players + 1).Select(i => new Vector3(10f * i, 0f, 0f)).ToArray();
        // A missing mode becomes a no-op, so Build can always call it.
        EngineLoop.RegisterScene(Name, () => Build(players, teams, mode ?? (m => { }), spawns));
        var play = Scene.Ui<Button>("PlayButton", null);
        // OpenMatchButton's OpenMatch is hooked as the listener, so the click opens the match
        // through the game's own code.
        play.onClick.AddListener(play.gameObject.AddComponent<OpenMatchButton>().Also(o => o.sceneName = Name).OpenMatch);
        play.onClick.Invoke();
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == Name, 600));
        // With no mode only the scene switch is waited for, and the match may not have started
        // yet.
        Assert.True(mode == null || EngineLoop.RunUntil(() => MatchFSM.state == MatchState.STARTED, 3000));
        return Object.FindObjectOfType<MultiplayerMatch>();
    }

    static void Build(int players, bool teams, System.Action<GameObject> mode, Vector3[] spawns)
    {
        var special = HeroControlTests.BuildHud().GetComponent<SpecialUI>();
        // Empty icon tables for the two skill icon changers.
        special.ultimateIconChanger = Scene.Ui<IconChanger>("IconUltimate", special.gameObject).Also(i => i.iconStructs = new InterfaceIconStruct[0]);
        special.specialIconChanger = Scene.Ui<IconChanger>("IconSpecialSkill", special.gameObject).Also(i => i.iconStructs = new InterfaceIconStruct[0]);
        var camera = Camera.main.gameObject;
        var follow = camera.AddComponent<SmoothFollow>();
        camera.AddComponent<ClearSight>();

        var ui = Scene.Object("MultiplayerUI", null, false).AddComponent<MultiplayerUI>();
        var root = ui.gameObject;
        ui.waitingText = Scene.Ui<Text>("WaitingText", root);
        ui.timeCounter = Scene.Ui<Text>("TimeCounter", root);
        ui.cornerText = Scene.Ui<Text>("CornerText", root);
        ui.deathScreen = Scene.Object("DeathScreen", root, false);
        ui.deathCountdownLabel = Scene.Ui<Text>("DeathCountdown", ui.deathScreen);
        // Each panel field is filled by name through Set with its own inactive object.
        foreach (var panel in new[] { "gamePanel", "smilePanel", "victoryPanel", "defeatPanel", "searchingPanel", "matchMakingPanel", "multiplayerUI", "gameUI", "doubleKillGO", "tripleKillGO", "ultraKillGO" })
            ui.Set(panel, Scene.Object(panel, root, false));
        ui.goldLabel = Scene.Ui<Text>("GoldLabel", root);
        ui.rewardGold = Scene.Ui<Text>("RewardGold", root);
        ui.rewardEXP = Scene.Ui<Text>("RewardEXP", root);
        ui.killGrid = Scene.Ui<GridLayoutGroup>("KillGrid", root);
        ui.killFeedbackT1Grid = Scene.Ui<GridLayoutGroup>("KillsT1", root);
        ui.killFeedbackT2Grid = Scene.Ui<GridLayoutGroup>("KillsT2", root);
        ui.killFeedbackPrefab = Scene.Object("KillMark", null, false).Also(m => m.AddComponent<Image>());
        ui.killFeedbackMarked = new Sprite();
        ui.killFeedbackUnmarked = new Sprite();
        var feedback = Scene.Object("KillFeedback", null, false).AddComponent<KillFeedback>();
        feedback.killText = Scene.Ui<Text>("Killer", feedback.gameObject);
        feedback.killedText = Scene.Ui<Text>("Killed", feedback.gameObject);
        // The inactive KillFeedback object is registered with Pooly under the name KillFeedback.
        Ez.Pooly.Pooly.Register("KillFeedback", feedback.gameObject);
        Scene.Activate(root);

        var matchmaking = Scene.Object("MatchmakingScreen", null, false).AddComponent<MatchmakingScreen>();
        matchmaking.countText = Scene.Ui<Text>("Count", matchmaking.gameObject);
        matchmaking.tipText = Scene.Ui<Text>("Tip", matchmaking.gameObject);
        Scene.Activate(matchmaking.gameObject);

        var formation = Scene.Object("TeamFormationScreen", null, false).AddComponent<TeamFormationScreen>();
        formation.leaveButton = Scene.Object("Leave", formation.gameObject);
        formation.modeName = Scene.Ui<Text>("Mode", formation.gameObject);
        formation.feedbackText = Scene.Ui<Text>("Feedback", formation.gameObject);
        // One slot per player for each team, so both rows are sized by the full player count.
        formation.playersNameT1 = Slots(formation.gameObject, "T1", players);
        formation.playersNameT2 = Slots(formation.gameObject, "T2", players);
        formation.heroesT1 = formation.playersNameT1.Select(Icon).ToArray();
        formation.heroesT2 = formation.playersNameT2.Select(Icon).ToArray();
        Scene.Activate(formation.gameObject);

        var results = Scene.Object("ResultsScreen", null, false).AddComponent<ResultsScreen>();
        var board = results.gameObject;
        results.playersNameT1 = Slots(board, "T1", players);
        results.playersNameT2 = Slots(board, "T2", players);
        results.killTextT1 = Slots(board, "KillsT1", players);
        results.killTextT2 = Slots(board, "KillsT2", players);
        results.heroesT1 = results.playersNameT1.Select(Icon).ToArray();
        results.heroesT2 = results.playersNameT2.Select(Icon).ToArray();
        results.modeName = Scene.Ui<Text>("Mode", board);
        // Index 0 is team 2's label and index 1 team 1's, so winnerLabel[1] shows a win for team
        // 1, the hero's team in MatchTests.
        results.winnerLabel = new[] { Scene.Object("WinnerT2", board, false), Scene.Object("WinnerT1", board, false) };
        results.loserLabel = new[] { Scene.Object("LoserT2", board, false), Scene.Object("LoserT1", board, false) };
        results.drawLabel = Scene.Object("Draw", board, false);
        results.panel = Scene.Object("Panel", board, false);
        results.rewardPanel = Scene.Object("Rewards", board, false);
        results.multiplayerUI = ui;
        Scene.Activate(board);

        var spawn = Scene.Object("SpawnHandler").AddComponent<SpawnHandler>();
        // One spawn point per entry, in order. With MatchTests' Ahead that puts TeamSpawn0 and
        // TeamSpawn1 at the origin and TeamSpawn2 at z 8.
        spawn.teamSpawns = spawns.Select((p, i) => Scene.Object("TeamSpawn" + i, spawn.gameObject).Also(s => s.transform.position = p).transform).ToArray();
        spawn.randomSpawns = new[] { spawn.teamSpawns.Last() };
        var bots = Scene.Object("BotHandler").AddComponent<MultiplayerBotHandler>();
        // Loads the HeroBot that RegisterPrefabs registered earlier in Open.
        bots.botPrefab = Resources.Load<GameObject>("HeroBot");
        bots.spawnHandler = spawn;
        bots.bots = new BotControl[0];

        // Room size is the player count, cast to byte for MaxPlayers.
        Scene.Object("ConnectAndJoinRandom").AddComponent<ConnectAndJoinRandom>().MaxPlayers = (byte)players;
        var manager = Scene.Object("MultiplayerMatch", null, false);
        manager.AddComponent<PhotonView>();
        manager.AddComponent<MultiplayerMatch>().Also(m =>
        {
            // Team games are named half against half, e.g. 4 players gives 2x2 and 2 gives 1x1;
            // otherwise Solo.
            m.modeName = teams ? players / 2 + "x" + players / 2 : "Solo";
            m.cameraSmoothFollow = follow;
            m.playersCountToFind = players;
            m.isTeamGame = teams;
            m.charModelsList = new List<CharModel>();
        });
        // mode runs while the manager is still inactive, so whatever it adds wakes together with
        // MultiplayerMatch at Activate.
        mode(manager);
        Scene.Activate(manager);
    }

    // Each text sits on a slot image inside its row; one row a player per team.
    static Text[] Slots(GameObject parent, string team, int players)
    {
        return Enumerable.Range(0, players).Select(i =>
        {
            // Each slot object sits under its own row object, and the Name text goes on the slot.
            var slot = Scene.Object(team + "Slot" + i, Scene.Object(team + "Row" + i, parent));
            slot.AddComponent<Image>();
            return Scene.Ui<Text>("Name", slot);
        }).ToArray();
    }

    static IconChanger Icon(Text name)
    {
        // The icon goes on the slot, the text's parent, beside the name.
        var icon = Scene.Ui<IconChanger>("Hero", name.transform.parent.gameObject);
        icon.icon = icon.gameObject.AddComponent<Image>();
        // One icon entry covering two hero skin ids, which include the skin BotShuffle gives bots.
        icon.iconStructs = new[] { new InterfaceIconStruct { ID = new[] { "5c10000000000000000000a1", "5c10000000000000000000a2" }, iconImage = new Sprite() } };
        return icon;
    }

    /// <summary>
    /// The hero prefab as a match needs it (its hit body, team colours, bonus marks), and from it the bot prefab: driven by
    /// BotControl with states that stand still, dressed by BotShuffle from the game's skins.
    /// </summary>
    static void RegisterPrefabs()
    {
        // Edits the Hero resource itself, so every hero made from it later carries these parts.
        var hero = Resources.Load<GameObject>("Hero");
        var model = hero.GetComponent<CharModel>();
        model.health.isPlayerHealth = true;
        model.cursor.AddComponent<SpriteRenderer>();
        // Three colours, enough for indexes up to 2, the highest team number used.
        model.teamColors = new Color[3];
        hero.tag = "Player";
        hero.AddComponent<SphereCollider>().radius = 1.5f;
        hero.AddComponent<BulletDetect>().zombies = new WichZombie();
        model.CharView.bonusDamageIcon = Scene.Object("BonusDamage", hero, false);
        model.CharView.bonusDamageText = Scene.Ui<TMPro.TextMeshPro>("BonusText", hero);

        // Copied under an inactive holder, so the bot prefab does not wake.
        var bot = Object.Instantiate(hero, Scene.Object("Prefabs", null, false).transform);
        // Renamed so the registered resource and Resources.Load in Build agree on HeroBot.
        bot.name = "HeroBot";
        bot.GetComponent<CharModel>().isBot = true;
        var control = bot.AddComponent<BotControl>();
        control.wayPointList = new List<Transform>();
        // Four states with no actions or transitions. The bot starts in State0 and stays put
        // unless a test gives that state actions, as the boss test does.
        control.states = Enumerable.Range(0, 4).Select(i => ScriptableObject.CreateInstance<BotStates>().Also(s =>
        {
            s.nameState = "State" + i;
            s.actions = new BotAction[0];
            s.transitions = new TransitionBot[0];
        })).ToArray();
        control.currentState = control.states[0];
        Shuffle(bot);
        bot.AddComponent<BotLVL>().Also(l => { l.statusEasy = new StatusBot(); l.shotAmouts = new[] { 3, 5, 10 }; });
        EngineLoop.RegisterResource("HeroBot", bot);
        // Unparented once registered, leaving the inactive Prefabs holder behind.
        bot.transform.SetParent(null);
    }

    /// <summary>BotShuffle dressing a bot from the game's skins.</summary>
    internal static BotShuffle Shuffle(GameObject bot)
    {
        var shuffle = bot.AddComponent<BotShuffle>();
        shuffle.heroesNames = new[] { "Ranger" };
        shuffle.skinMike = new[] { "5c10000000000000000000a1", "5c10000000000000000000a1", "5c10000000000000000000a1" };
        // Only the pistol's art is registered, so both weapons an easy bot draws are the pistol.
        shuffle.weaponID = new[] { "5ac7af81023aeb73f8bab4b2", "5ac7af81023aeb73f8bab4b2" };
        // The same skin id fills all three slots of every weapon type.
        shuffle.skinPistol = shuffle.skinShotgun = shuffle.skinAssault = new[] { "5c20000000000000000000a1", "5c20000000000000000000a1", "5c20000000000000000000a1" };
        return shuffle;
    }
}
