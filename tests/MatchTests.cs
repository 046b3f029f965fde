/*
 * Plays short matches through MatchScene.Open with one mode each (deathmatch, boss assault, battle
 * royale, cargo) and checks kills, end states, result screens and rewarded balances. Most tests
 * open two players, the hero and a bot, on the Ahead spawns. They drive the hero by setting pad
 * axes, then run frames until a MatchFSM state, a health value or a panel changes. Helpers build
 * modes, traps, bosses and cargo inside the mode callback, before the manager wakes. Debug.rethrow
 * is set per test and cleared in Dispose.
 */
using System.Linq;
using GameSparks.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests : EngineTest, System.IDisposable
{
    public MatchTests() { Debug.rethrow = true; }
    public void Dispose() { Debug.rethrow = false; }

    // Team spawns: the hero's team 1 at the origin, team 2 (and the respawns) 8 m ahead.
    static readonly Vector3[] Ahead = { Vector3.zero, Vector3.zero, new Vector3(0f, 0f, 8f) };

    /// <summary>
    /// Reads the local player's Kills custom property as an int.
    /// </summary>
    static int Kills() { return (int)PhotonNetwork.player.CustomProperties["Kills"]; }

    [Fact]
    public void ADeathmatchAgainstABotCountsEachKillOnceAndEndsAtItsKillCountWonByTheHero()
    {
        GameServer.Set("players.P0001.displayName", "Ana");
        // Two players in teams with killToEnd at 2, so the hero has to kill the bot twice.
        var match = MatchScene.Open(2, true, m => Deathmatch(m), Ahead);
        var bot = match.multiplayerBotHandler.bots[0].charModel;
        Assert.Equal(1, match.charModel.team);
        Assert.Equal(2, bot.team);

        // Holding the aim stick forward points the hero along +z, toward team 2's spawn 8 m ahead.
        HeroControlTests.Pad().SetAxis(CharControler.AimVertical, 1f);
        Assert.True(EngineLoop.RunUntil(() => bot.health.hp == 0, 1200));
        // One second after the first kill, the count is still 1, so the kill was counted once, and
        // the match runs on.
        EngineLoop.RunFor(1f);
        Assert.Equal(1, Kills());
        Assert.Equal(MatchState.STARTED, MatchFSM.state);

        // Reaching two kills, the deathmatch's killToEnd, ends the match.
        Assert.True(EngineLoop.RunUntil(() => MatchFSM.state == MatchState.ENDED, 3000));
        Assert.Equal(2, Kills());
        var ui = Object.FindObjectOfType<MultiplayerUI>();
        Assert.True(ui.victoryPanel.activeSelf);
        Assert.Equal("50", ui.rewardGold.text);
        Assert.Equal("25", ui.rewardEXP.text);
        EngineLoop.RunFor(5f);
        var results = Object.FindObjectOfType<ResultsScreen>();
        Assert.True(results.winnerLabel[1].activeSelf);
        Assert.Equal(new[] { "Ana", "2", bot.NickName, "0" }, new[] { results.playersNameT1[0].text, results.killTextT1[0].text, results.playersNameT2[0].text, results.killTextT2[0].text });
        // Balances are 500 plus the gold shown across these tests: 550 here with 50, 620 with 120,
        // and 560 with 60.
        Assert.Equal(550, MenuScene.Balance("COIN"));
        Assert.Equal(25, MenuScene.Balance("FAME"));
    }

    // Tilts a stick from one point toward another, as the player would.
    static void Stick(string horizontal, string vertical, Vector3 from, Vector3 to)
    {
        // Only x and z feed the stick, so height differences are ignored; when from equals to the
        // direction is zero, which centres both axes.
        Vector3 d = (to - from).normalized;
        HeroControlTests.Pad().SetAxis(horizontal, d.x);
        HeroControlTests.Pad().SetAxis(vertical, d.z);
    }

    static Health Boss(int team, float z)
    {
        // Built inactive and activated only after the trigger sphere, BulletDetect team and 30 max
        // HP are set.
        var boss = Scene.Object("Boss" + team, null, false);
        boss.transform.position = new Vector3(0f, 0f, z);
        boss.AddComponent<PhotonView>();
        boss.AddComponent<SphereCollider>().Also(c => { c.isTrigger = true; c.radius = 1.5f; });
        boss.AddComponent<BulletDetect>().Also(d => { d.myTeam = team; d.zombies = new WichZombie(); });
        var health = boss.AddComponent<Health>().Also(h => h.maxHP = 30);
        Scene.Activate(boss);
        return health;
    }

    [Fact]
    public void ABossAssaultIsWonByTheTeamThatDestroysTheOtherTeamsBossWhichMarksTheWinnersAndStopsTheBot()
    {
        Health[] bosses = null;
        var match = MatchScene.Open(2, true, m => m.AddComponent<BossAssault>().Also(b =>
        {
            b.ui = Object.FindObjectOfType<MultiplayerUI>();
            // Team 1's boss sits behind the hero at z -5; team 2's sits at z 4, on the line
            // between the hero and the bot's spawn at z 8.
            b.bossHealth = bosses = new[] { Boss(1, -5f), Boss(2, 4f) };
            // Two waypoints at x -12 and x 12 on the bot's z 8 line for it to patrol between.
            foreach (var x in new[] { -12f, 12f }) Scene.Object("WayPoint").AddComponent<WayPoints>().transform.position = new Vector3(x, 0f, 8f);
        }), Ahead);
        // The bot patrols between the waypoints.
        var bot = match.multiplayerBotHandler.bots[0];
        // Replacing the actions of the bot's current idle state is what makes it patrol; onMove
        // lets it walk.
        bot.currentState.actions = new BotAction[] { ScriptableObject.CreateInstance<BotPatrolAction>() };
        bot.onMove = true;

        HeroControlTests.Pad().SetAxis(CharControler.AimVertical, 1f);
        Assert.True(EngineLoop.RunUntil(() => MatchFSM.state == MatchState.ENDED, 1200));
        Assert.Equal(0, bosses[1].hp);
        Assert.Equal(30, bosses[0].hp);
        Assert.True(Object.FindObjectOfType<MultiplayerUI>().victoryPanel.activeSelf);
        Assert.True(match.charModel.winner);
        Assert.False(bot.charModel.winner);
        // The bot has left x 0, so it patrolled; three more seconds after the end leave it where
        // it stopped.
        var at = bot.transform.position;
        Assert.NotEqual(0f, at.x);
        EngineLoop.RunFor(3f);
        Assert.Equal(at, bot.transform.position);
    }

    // A stage trap that kills whoever walks in.
    static void Trap(Vector3 at)
    {
        // 500 damage is far above the 100 HP a hero has after reviving, so one hit kills.
        Scene.Object("Trap").Also(t => t.transform.position = at).AddComponent<SphereCollider>().Also(c => c.isTrigger = true).gameObject.AddComponent<TrapHit>().valorDamage = 500;
    }

    static DeathMatch Deathmatch(GameObject manager)
    {
        // Two kills end the match; the UI is found in the scene Build made before mode runs.
        return manager.AddComponent<DeathMatch>().Also(d => { d.killToEnd = 2; d.ui = Object.FindObjectOfType<MultiplayerUI>(); });
    }

    [Fact]
    public void InADeathmatchTheHerosStageDeathScoresForTheOtherTeamAndTheHeroRevivesAfterTheCountdown()
    {
        var trap = new Vector3(-6f, 0f, -6f);
        var match = MatchScene.Open(2, true, m => { Deathmatch(m); Trap(trap); }, Ahead);
        var hero = match.charModel;
        var ui = Object.FindObjectOfType<MultiplayerUI>();

        // Walks the hero toward the trap at (-6, 0, -6).
        Stick(CharControler.MoveHorizontal, CharControler.MoveVertical, hero.transform.position, trap);
        Assert.True(EngineLoop.RunUntil(() => hero.health.hp == 0, 600));
        // Equal points give a zero direction, releasing the move stick so the revived hero stays
        // at its spawn.
        Stick(CharControler.MoveHorizontal, CharControler.MoveVertical, Vector3.zero, Vector3.zero);
        var teamKills = match.GetComponent<DeathMatch>().teamKills;
        // teamKills is indexed by team number: the hero's stage death gives team 2 one kill and
        // team 1 none.
        Assert.Equal(0, teamKills[1]);
        Assert.Equal(1, teamKills[2]);
        Assert.True(ui.deathScreen.activeSelf);

        Assert.True(EngineLoop.RunUntil(() => !ui.deathScreen.activeSelf, 600));
        // The countdown's last text stays on the label after the death screen closes.
        Assert.Equal("Reviving in: 0", ui.deathCountdownLabel.text);
        Assert.Equal(100, hero.health.hp);
        Assert.True(hero.CharControler.activeChar);
        // Revived at z 8, the last team spawn, which is also the respawn point.
        Assert.Equal(8f, hero.transform.position.z);
        Assert.Equal(MatchState.STARTED, MatchFSM.state);
    }

    [Fact]
    public void WhenTheDeathmatchTimeRunsOutTheTeamWithMoreKillsWins()
    {
        var match = MatchScene.Open(2, true, m => Deathmatch(m), Ahead);
        var bot = match.multiplayerBotHandler.bots[0].charModel;
        var ui = Object.FindObjectOfType<MultiplayerUI>();

        HeroControlTests.Pad().SetAxis(CharControler.AimVertical, 1f);
        Assert.True(EngineLoop.RunUntil(() => bot.health.hp == 0, 1200));
        // The aim is released after one kill so no second kill ends the match early; time then
        // runs out with team 1 ahead 1 to 0.
        HeroControlTests.Pad().SetAxis(CharControler.AimVertical, 0f);
        Assert.Equal(MatchState.STARTED, MatchFSM.state);
        Assert.True(EngineLoop.RunUntil(() => MatchFSM.state == MatchState.ENDED, 1800));
        Assert.Equal("00:00", ui.timeCounter.text);
        Assert.Equal(1, Kills());
        Assert.True(ui.victoryPanel.activeSelf);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void APlayerOrBotAskingForATeamAgainKeepsTheTeamItHas(bool teams)
    {
        var match = MatchScene.Open(2, teams, m => { if (teams) Deathmatch(m); else Royale(m); }, Ahead);
        var players = new[] { match.charModel, match.multiplayerBotHandler.bots[0].charModel };
        var had = players.Select(p => p.team).ToArray();
        // Even without teams, the two players hold teams 1 and 2.
        Assert.Equal(new[] { 1, 2 }, had.OrderBy(t => t));
        // Each player asks the master client again for a team by its view id; the check below
        // expects both keep what they had.
        foreach (var p in players) match.photonView.RPC("RPCRequestTeam", PhotonTargets.MasterClient, p.photonView.viewID);
        EngineLoop.RunFor(0.5f);
        Assert.Equal(had, players.Select(p => p.team));
    }

    [Fact]
    public void ASodaCanWonByOtherPlayersStaysOnTheMasterUntilTheWinnerHasItRemovedForTheRoom()
    {
        MatchScene.Open(2, true, m => Deathmatch(m), Ahead);
        var can = Scene.Object("Soda", null, false);
        var view = can.AddComponent<PhotonView>();
        can.AddComponent<PickupSoda>();
        Scene.Activate(can);
        // Players 2 and 3 win the can; it must still exist after a frame, and only DestroyCan sent
        // to the master removes it.
        view.RPC("RPCPickupSoda", PhotonTargets.AllViaServer, 2);
        view.RPC("RPCPickupSoda", PhotonTargets.AllViaServer, 3);
        EngineLoop.Frame();
        // Unity's == null is true once an object is destroyed, so these checks see the removal.
        Assert.True(can != null);
        view.RPC("DestroyCan", PhotonTargets.MasterClient);
        EngineLoop.Frame();
        Assert.True(can == null);
    }

    [Fact]
    public void AnEnemyLeavingTheGrassKeepsTheHeroShownWhileItsTeamIsStillInIt()
    {
        StealthGrassZone grass = null;
        var match = MatchScene.Open(4, true, m =>
        {
            Deathmatch(m);
            grass = Scene.Object("Grass", null, false).AddComponent<StealthGrassZone>();
            // The grass sits at z -20, away from every spawn, with a trigger of radius 3.
            grass.transform.position = new Vector3(0f, 0f, -20f);
            grass.zoneDetect = grass.gameObject.AddComponent<ZoneDetect>();
            grass.gameObject.AddComponent<SphereCollider>().Also(c => { c.isTrigger = true; c.radius = 3f; });
            Scene.Activate(grass.gameObject);
        });
        var hero = match.charModel;
        var bots = match.multiplayerBotHandler.bots.Select(b => b.charModel).ToArray();
        var enemy = bots.First(b => b.team != hero.team);
        // A team-mate walks in first, so the hero that follows is shown, and so is the enemy behind it.
        foreach (var c in new[] { bots.First(b => b.team == hero.team), hero, enemy })
        {
            // Moved one at a time with a frame between, so the zone sees the entries in this
            // order.
            c.transform.position = grass.transform.position;
            EngineLoop.Frame();
        }
        Assert.False(hero.IsStealth);
        // The enemy steps out to the origin; the hero must stay in playersInRange and still be
        // shown.
        enemy.transform.position = Vector3.zero;
        EngineLoop.Frame();
        Assert.Contains(hero, grass.playersInRange);
        Assert.False(hero.IsStealth);
    }

    static RoyaleResults Royale(GameObject manager)
    {
        // No respawn in the royale, and its modeName is Match.
        manager.GetComponent<MultiplayerMatch>().Also(m => { m.respawnOnDeath = false; m.modeName = "Match"; });
        manager.AddComponent<BattleRoyale>();
        var results = Scene.Object("RoyaleResults", null, false).AddComponent<RoyaleResults>();
        var root = results.gameObject;
        // Each results text field is filled by name through Set.
        foreach (var text in new[] { "heroName", "heroKills", "matchName", "expReward", "expReward2", "goldReward", "goldReward2" })
            results.Set(text, Scene.Ui<Text>(text, root));
        foreach (var panel in new[] { "panel", "panelRewards", "panelRewardChest", "panelRewardBasic" })
            results.Set(panel, Scene.Object(panel, root, false));
        results.playerIcon = Scene.Ui<IconChanger>("Icon", root).Also(i => i.iconStructs = new InterfaceIconStruct[0]);
        Scene.Activate(root);
        return results;
    }

    [Fact]
    public void ABattleRoyaleIsWonByKillingTheLastBotWithTheKillCountedAndRewarded()
    {
        RoyaleResults results = null;
        var match = MatchScene.Open(2, false, m => results = Royale(m), Ahead);
        var hero = match.charModel;
        var bot = match.multiplayerBotHandler.bots[0].charModel;

        Stick(CharControler.AimHorizontal, CharControler.AimVertical, hero.transform.position, bot.transform.position);
        Assert.True(EngineLoop.RunUntil(() => results.panel.activeSelf, 1800));
        Assert.Equal(1, Kills());
        Assert.Equal("1", results.heroKills.text);
        EngineLoop.RunFor(2f);
        Assert.Equal("70", results.expReward.text);
        Assert.Equal("120", results.goldReward.text);
        Assert.Equal(620, MenuScene.Balance("COIN"));
        Assert.Equal(70, MenuScene.Balance("FAME"));
    }

    [Fact]
    public void ABattleRoyaleIsLostWhenTheHeroDiesInItsFirstSecondsWhichCountsItDeadAndPlacesItByTheRoomsSize()
    {
        RoyaleResults results = null;
        // Four explicit spawns, so the bot and the respawns use the last, (8, 0, 0).
        var match = MatchScene.Open(2, false, m => results = Royale(m), Vector3.zero, new Vector3(0f, 0f, 8f), new Vector3(8f, 0f, 8f), new Vector3(8f, 0f, 0f));
        var hero = match.charModel;
        // The trap sits 3 m back on both x and z from the hero's spawn.
        var trap = hero.transform.position - new Vector3(3f, 0f, 3f);
        Trap(trap);

        // Dead before the first 3 s recount, so placed by the room's 2 places.
        Stick(CharControler.MoveHorizontal, CharControler.MoveVertical, hero.transform.position, trap);
        // The walk to the trap has to end within 120, inside the first seconds of the match.
        Assert.True(EngineLoop.RunUntil(() => hero.health.hp == 0, 120));
        Assert.True(EngineLoop.RunUntil(() => results.panel.activeSelf, 600));
        var ui = Object.FindObjectOfType<MultiplayerUI>();
        Assert.True(ui.defeatPanel.activeSelf);
        // With the hero dead, one player, the bot, remains.
        Assert.Equal(" Remaining players: 1", ui.cornerText.text);
        Assert.Equal("MatchPosition: 2", results.matchName.text);
        EngineLoop.RunFor(2f);
        // A loss pays 30 experience and 60 gold, against 70 and 120 for the win.
        Assert.Equal("30", results.expReward.text);
        Assert.Equal("60", results.goldReward.text);
        Assert.Equal(560, MenuScene.Balance("COIN"));
        Assert.Equal(30, MenuScene.Balance("FAME"));
    }

    static Transform[] Points(params Vector3[] at)
    {
        return System.Array.ConvertAll(at, p => Scene.Object("Point").Also(o => o.transform.position = p).transform);
    }

    // The cargo scene: a line ahead of each team, the cargo prefab with its price tag, coins on the hero's way.
    static void Cargo(GameObject manager)
    {
        var cargo = manager.AddComponent<CargoMatch>();
        cargo.multiplayerMatch = manager.GetComponent<MultiplayerMatch>();
        // Two lines of 11 waypoints every 2 m from z 2 to z 22, one at x 0 and one at x 20.
        cargo.waypointsLine1 = Points(Enumerable.Range(0, 11).Select(i => new Vector3(0f, 0f, 2f + 2f * i)).ToArray());
        cargo.waypointsLine2 = Points(Enumerable.Range(0, 11).Select(i => new Vector3(20f, 0f, 2f + 2f * i)).ToArray());
        // Each cargo spawns at the first waypoint of its line, z 2.
        cargo.cargosSpawn = Points(new Vector3(0f, 0f, 2f), new Vector3(20f, 0f, 2f));

        var prefab = Scene.Object("Cargo", null, false);
        prefab.AddComponent<PhotonView>();
        prefab.AddComponent<SphereCollider>().Also(c => { c.isTrigger = true; c.radius = 5f; });
        var train = prefab.AddComponent<TrainPath>();
        // Three speeds and three stop points, one per stop step.
        train.speed = new[] { 0f, 0.05f, 0.05f };
        train.stopPoint = new[] { 0.1f, 0.2f, 0.3f };
        // A stop costs 10 coins, and the price tag shows it.
        train.debitCoin = prefab.AddComponent<TouchDebitCoin>().Also(d => { d.price = 10; d.priceLabel = Scene.Ui<TMPro.TextMeshPro>("Price", prefab); });
        EngineLoop.RegisterResource("Cargo", prefab);

        // The CoinManager goes on the HUD, with its own coin text.
        Object.FindObjectOfType<HudManager>().gameObject.AddComponent<CoinManager>().textCoin = Scene.Ui<Text>("Coins", null);
        foreach (var at in Points(Vector3.zero, new Vector3(0f, 0f, 3.5f), new Vector3(0f, 0f, 5.5f), new Vector3(0f, 0f, 6.5f)))
        {
            at.gameObject.AddComponent<PhotonView>();
            at.gameObject.AddComponent<SphereCollider>().isTrigger = true;
            // Four purple coins worth 5 each; only the one at the origin, under the hero's spawn,
            // has PickupOnTrigger set.
            at.gameObject.AddComponent<PickupCoin>().Also(c => { c.CoinPurple = true; c.PickupOnTrigger = at.position.z == 0f; c.value = 5; });
        }
    }

    [Fact]
    public void TheCargoMovesWithItsTeamBesideItAndAFullPaymentAtAStopSendsItOn()
    {
        // Both team spawns at the origin and the last one far off at (20, 0, 30).
        var match = MatchScene.Open(2, true, Cargo, Vector3.zero, Vector3.zero, new Vector3(20f, 0f, 30f));
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<TrainPath>().Length == 2, 600));
        var trains = Object.FindObjectsOfType<TrainPath>();
        var mine = System.Array.Find(trains, t => t.team == match.charModel.team);
        var theirs = System.Array.Find(trains, t => t != mine);
        var coins = Object.FindObjectOfType<CoinManager>();

        // At its first stop, the hero's cargo has moved to z 4 to 4.1. The other team's cargo is
        // still at its spawn, z 2. The coin at the origin has given the hero 5.
        Assert.True(EngineLoop.RunUntil(() => mine.debitCoin.debitEnabled, 600));
        EngineLoop.RunFor(1f);
        Assert.InRange(mine.transform.position.z, 4f, 4.1f);
        Assert.Equal(2f, theirs.transform.position.z);
        Assert.Equal(5, coins.currentCoin);
        Assert.Equal(0, match.charModel.Coins);
        // Paying 5 of the 10 takes nothing: the coins stay at 5 and the stop step stays 0.
        mine.debitCoin.DoDebit();
        Assert.Equal(5, coins.currentCoin);
        Assert.Equal("10", mine.debitCoin.priceLabel.text);
        Assert.Equal(0, mine.stopPointStep);

        HeroControlTests.Pad().SetAxis(CharControler.MoveVertical, 1f);
        // Walking forward picks up the coin at z 3.5, making 10.
        Assert.True(EngineLoop.RunUntil(() => coins.currentCoin == 10, 60));
        HeroControlTests.Pad().SetAxis(CharControler.MoveVertical, 0f);
        // A full payment empties the coins and moves the cargo to stop step 1.
        mine.debitCoin.DoDebit();
        Assert.Equal(0, coins.currentCoin);
        Assert.Equal(1, mine.stopPointStep);
        EngineLoop.Frame();
        // Debit is off while the cargo moves and comes back at the next stop, near z 6.
        Assert.False(mine.debitCoin.debitEnabled);
        Assert.True(EngineLoop.RunUntil(() => mine.debitCoin.debitEnabled, 600));
        Assert.InRange(mine.transform.position.z, 6f, 6.1f);

        HeroControlTests.Pad().SetAxis(CharControler.MoveVertical, 1f);
        // The coins at z 5.5 and 6.5 bring the count back to 10 for the second payment.
        Assert.True(EngineLoop.RunUntil(() => coins.currentCoin == 10, 120));
        HeroControlTests.Pad().SetAxis(CharControler.MoveVertical, 0f);
        mine.debitCoin.DoDebit();
        Assert.Equal(2, mine.stopPointStep);
        EngineLoop.Frame();
        Assert.True(EngineLoop.RunUntil(() => mine.debitCoin.debitEnabled, 600));
        Assert.InRange(mine.transform.position.z, 8f, 8.1f);
    }
}
