using GameSparks.Server;
using UnityEngine;
using Xunit;

public class MatchTests : EngineTest, System.IDisposable
{
    public MatchTests() { Debug.rethrow = true; }
    public void Dispose() { Debug.rethrow = false; }

    // Team spawns: the hero's team 1 at the origin, team 2 (and the respawns) 8 m ahead.
    static readonly Vector3[] Ahead = { Vector3.zero, Vector3.zero, new Vector3(0f, 0f, 8f) };

    static int Kills() { return (int)PhotonNetwork.player.CustomProperties["Kills"]; }

    [Fact]
    public void ADeathmatchAgainstABotCountsEachKillOnceAndEndsAtItsKillCountWonByTheHero()
    {
        var match = MatchScene.Open(2, true, m => m.AddComponent<DeathMatch>().Also(d => { d.killToEnd = 2; d.ui = Object.FindObjectOfType<MultiplayerUI>(); }), Ahead);
        var bot = match.multiplayerBotHandler.bots[0].charModel;
        Assert.Equal(1, match.charModel.team);
        Assert.Equal(2, bot.team);

        HeroControlTests.Pad().SetAxis(CharControler.AimVertical, 1f);
        Assert.True(EngineLoop.RunUntil(() => bot.health.hp == 0, 1200));
        EngineLoop.RunFor(1f);
        Assert.Equal(1, Kills());
        Assert.Equal(MatchState.STARTED, MatchFSM.state);

        Assert.True(EngineLoop.RunUntil(() => MatchFSM.state == MatchState.ENDED, 3000));
        Assert.Equal(2, Kills());
        var ui = Object.FindObjectOfType<MultiplayerUI>();
        Assert.True(ui.victoryPanel.activeSelf);
        Assert.Equal("50", ui.rewardGold.text);
        Assert.Equal("25", ui.rewardEXP.text);
        EngineLoop.RunFor(5f);
        Assert.True(Object.FindObjectOfType<ResultsScreen>().winnerLabel[1].activeSelf);
        Assert.Equal(550, System.Convert.ToInt32(GameServer.Get("players.P0001.currencies.COIN")));
        Assert.Equal(25, System.Convert.ToInt32(GameServer.Get("players.P0001.currencies.FAME")));
    }
}
