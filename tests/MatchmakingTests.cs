/*
 * Opens the match scene for a player whose display name is seeded on the GameServer. It steps
 * frames through EngineLoop until the team formation and matchmaking screens show the room, then
 * until BotControl objects fill the slots no player took. One test covers a four-slot 2x2 match
 * split over two team lists. The other covers a three-slot solo match listed in the first team
 * only.
 */
using System.Linq;
using GameSparks.Server;
using UnityEngine;
using Xunit;

public class MatchmakingTests : EngineTest, System.IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test and disposes it afterwards, so Debug.rethrow is on
    /// during every test and off again even when one fails.
    /// </summary>
    public MatchmakingTests() { Debug.rethrow = true; }
    public void Dispose() { Debug.rethrow = false; }

    [Fact]
    public void TheMatchFindsItsRoomShowsBothTeamsAndBotsFillTheFreeSlotsWhenTheWaitEnds()
    {
        GameServer.Set("players.P0001.displayName", "Nina");
        var match = MatchScene.Open();
        var formation = Object.FindObjectOfType<TeamFormationScreen>();
        var count = Object.FindObjectOfType<MatchmakingScreen>().countText;

        Assert.True(EngineLoop.RunUntil(() => formation.playersNameT1[0].text == "Nina", 120));
        Assert.True(PhotonNetwork.inRoom);
        Assert.True(PhotonNetwork.room.IsOpen);
        Assert.Equal("Players found:  1 / 4", count.text);
        Assert.Equal("2x2", formation.modeName.text);
        Assert.Equal("1 / 4", formation.feedbackText.text);
        Assert.Equal(new[] { "Nina", "", "", "" }, formation.playersNameT1.Concat(formation.playersNameT2).Take(4).Select(t => t.text));

        // Four slots with one player leave three for bots, so the wait ends once all three exist.
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<BotControl>().Length == 3, 60 * 12));
        EngineLoop.RunFor(1f);
        Assert.False(PhotonNetwork.room.IsOpen);
        Assert.Equal("Players found:  4 / 4", count.text);
        var shown = formation.playersNameT1.Take(2).Concat(formation.playersNameT2.Take(2)).Select(t => t.text).ToArray();
        Assert.Equal("Nina", shown[0]);
        // Bots take their slots in no fixed order, so both name lists are sorted before they are
        // compared.
        Assert.Equal(Object.FindObjectsOfType<BotControl>().Select(b => b.BotName).OrderBy(n => n), shown.Skip(1).OrderBy(n => n));
        Assert.All(shown, n => Assert.False(string.IsNullOrEmpty(n)));
    }

    [Fact]
    public void ASoloMatchListsEveryoneInOneTeam()
    {
        GameServer.Set("players.P0001.displayName", "Nina");
        MatchScene.Open(3, false);
        var formation = Object.FindObjectOfType<TeamFormationScreen>();

        // Three slots minus the one player leave two bots.
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<BotControl>().Length == 2, 60 * 12));
        EngineLoop.RunFor(1f);
        Assert.Equal("Solo", formation.modeName.text);
        Assert.Equal("3 / 3", formation.feedbackText.text);
        // Each player takes a random free slot of the one list.
        var everyone = Object.FindObjectsOfType<BotControl>().Select(b => b.BotName).Append("Nina");
        Assert.Equal(everyone.OrderBy(n => n), formation.playersNameT1.Take(3).Select(t => t.text).OrderBy(n => n));
        Assert.All(formation.playersNameT2, t => Assert.Equal("", t.text));
    }
}
