using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>An online match: the start to MainMenu, a room, then the play button into the match scene.</summary>
internal static class MatchScene
{
    // The room the matchmaking joins; issue 11's ConnectAndJoinRandom is to take this over.
    internal static void JoinRoom(int players)
    {
        PhotonNetwork.CreateRoom(null, new RoomOptions { MaxPlayers = (byte)players });
    }

    /// <summary>Opens the match scene; the builder adds the mode to the match manager and may place more.</summary>
    internal static MultiplayerMatch Open(int players, bool teams, Action<GameObject> mode, params Vector3[] spawns)
    {
        UnityEngine.Random.InitState(1);
        GameSparks.Server.GameServer.Set("players.P0001.displayName", "Ana");
        HeroControlTests.StartToMainMenu();
        HeroControlTests.RegisterAssets();
        var model = Resources.Load<GameObject>("Hero").GetComponent<CharModel>();
        model.health.isPlayerHealth = true;
        model.cursor.AddComponent<SpriteRenderer>();
        model.teamColors = new Color[3];
        model.gameObject.tag = "Player";
        model.GetComponent<KnockbackAction>().charModel = model;
        model.gameObject.AddComponent<SphereCollider>().radius = 1.5f;
        model.gameObject.AddComponent<BulletDetect>().zombies = new WichZombie();
        model.CharView.bonusDamageIcon = Scene.Object("BonusDamage", model.gameObject, false);
        model.CharView.bonusDamageText = Scene.Ui<TMPro.TextMeshPro>("BonusText", model.gameObject);
        EngineLoop.RegisterResource("Hero", model.gameObject);
        var bot = RegisterBot();
        JoinRoom(players);

        EngineLoop.RegisterScene("Match", () => Build(players, teams, mode, bot, spawns));
        var play = Scene.Ui<Button>("PlayButton", null);
        play.onClick.AddListener(play.gameObject.AddComponent<OpenMatchButton>().Also(o => o.sceneName = "Match").OpenMatch);
        play.onClick.Invoke();
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Match", 600));
        var match = UnityEngine.Object.FindObjectOfType<MultiplayerMatch>();
        Assert.True(EngineLoop.RunUntil(() => MatchFSM.state == MatchState.STARTED, 3000));
        return match;
    }

    static void Build(int players, bool teams, Action<GameObject> mode, GameObject bot, Vector3[] spawns)
    {
        var hud = HeroControlTests.BuildHud();
        var special = hud.GetComponent<SpecialUI>();
        special.ultimateIconChanger = Scene.Ui<IconChanger>("UltimateIcon", hud.gameObject).Also(i => i.iconStructs = new InterfaceIconStruct[0]);
        special.specialIconChanger = Scene.Ui<IconChanger>("SpecialIcon", hud.gameObject).Also(i => i.iconStructs = new InterfaceIconStruct[0]);
        var camera = GameObject.FindWithTag("MainCamera");
        var follow = camera.AddComponent<SmoothFollow>().Also(f => f.selectedCamera = camera.GetComponent<Camera>());
        camera.AddComponent<ClearSight>();

        var ui = Scene.Object("MultiplayerUI", null, false).AddComponent<MultiplayerUI>();
        var root = ui.gameObject;
        ui.waitingText = Scene.Ui<Text>("WaitingText", root);
        ui.timeCounter = Scene.Ui<Text>("TimeCounter", root);
        ui.cornerText = Scene.Ui<Text>("CornerText", root);
        ui.deathScreen = Scene.Object("DeathScreen", root, false);
        ui.deathCountdownLabel = Scene.Ui<Text>("DeathCountdown", ui.deathScreen);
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
        Ez.Pooly.Pooly.Register("KillFeedback", feedback.gameObject);
        Scene.Activate(root);

        var matchmaking = Scene.Object("Matchmaking", null, false).AddComponent<MatchmakingScreen>();
        matchmaking.countText = Scene.Ui<Text>("Count", matchmaking.gameObject);
        matchmaking.tipText = Scene.Ui<Text>("Tip", matchmaking.gameObject);
        Scene.Activate(matchmaking.gameObject);

        var results = Scene.Object("Results", null, false).AddComponent<ResultsScreen>();
        int rows = Math.Max(1, players / 2);
        Text[] Texts(string name) { return Enumerable.Range(0, rows).Select(i => Scene.Ui<Text>(name + i, Scene.Object("Row" + name + i, results.gameObject))).ToArray(); }
        IconChanger[] Icons(string name) { return Enumerable.Range(0, rows).Select(i => Scene.Ui<IconChanger>(name + i, results.gameObject).Also(c => c.iconStructs = new InterfaceIconStruct[0])).ToArray(); }
        results.playersNameT1 = Texts("NameT1");
        results.playersNameT2 = Texts("NameT2");
        results.killTextT1 = Texts("KillsT1");
        results.killTextT2 = Texts("KillsT2");
        results.heroesT1 = Icons("HeroT1");
        results.heroesT2 = Icons("HeroT2");
        results.modeName = Scene.Ui<Text>("Mode", results.gameObject);
        results.winnerLabel = new[] { Scene.Object("WinnerT2", results.gameObject, false), Scene.Object("WinnerT1", results.gameObject, false) };
        results.loserLabel = new[] { Scene.Object("LoserT2", results.gameObject, false), Scene.Object("LoserT1", results.gameObject, false) };
        results.drawLabel = Scene.Object("Draw", results.gameObject, false);
        results.panel = Scene.Object("Panel", results.gameObject, false);
        results.rewardPanel = Scene.Object("Rewards", results.gameObject, false);
        results.multiplayerUI = ui;
        Scene.Activate(results.gameObject);

        var spawn = Scene.Object("Spawns").AddComponent<SpawnHandler>();
        spawn.teamSpawns = spawns.Select((p, i) => Scene.Object("Team" + i, spawn.gameObject).Also(s => s.transform.position = p).transform).ToArray();
        spawn.randomSpawns = new[] { spawn.teamSpawns.Last() };
        var bots = Scene.Object("Bots").AddComponent<MultiplayerBotHandler>();
        bots.botPrefab = bot;
        bots.spawnHandler = spawn;

        var manager = Scene.Object("MatchManager", null, false);
        manager.AddComponent<PhotonView>();
        var match = manager.AddComponent<MultiplayerMatch>();
        match.modeName = "Match";
        match.cameraSmoothFollow = follow;
        match.playersCountToFind = players;
        match.isTeamGame = teams;
        match.charModelsList = new System.Collections.Generic.List<CharModel>();
        mode(manager);
        Scene.Activate(manager);
    }

    /// <summary>The bot prefab: the hero's body driven by the AI, with states that stand still.</summary>
    static GameObject RegisterBot()
    {
        var hero = Resources.Load<GameObject>("Hero");
        var bot = UnityEngine.Object.Instantiate(hero, Scene.Object("Prefabs", null, false).transform);
        bot.name = "Bot";
        var model = bot.GetComponent<CharModel>();
        model.isBot = true;
        var lvl = bot.AddComponent<BotLVL>();
        lvl.shotAmouts = new[] { 3, 5, 10 };
        lvl.statusEasy = new StatusBot();
        var shuffle = bot.AddComponent<BotShuffle>();
        string pistol = "5ac7af81023aeb73f8bab4b2", skin = "5c20000000000000000000a1", heroSkin = "5c10000000000000000000a1";
        shuffle.heroesNames = new[] { "Ranger" };
        shuffle.skinMike = new[] { heroSkin, heroSkin, heroSkin };
        shuffle.weaponID = new[] { pistol, pistol };
        shuffle.skinPistol = shuffle.skinAssault = new[] { skin, skin, skin };
        var control = bot.AddComponent<BotControl>();
        control.wayPointList = new System.Collections.Generic.List<Transform>();
        control.states = Enumerable.Range(0, 4).Select(i => ScriptableObject.CreateInstance<BotStates>().Also(s =>
        {
            s.nameState = "State" + i;
            s.actions = new BotAction[0];
            s.transitions = new TransitionBot[0];
        })).ToArray();
        control.currentState = control.states[0];
        EngineLoop.RegisterResource("Bot", bot);
        bot.transform.SetParent(null);
        return bot;
    }
}
