/*
 * Checks that kills and deaths in a level update the saved totals in PlayerPrefs and are reported
 * to Social leaderboards and achievements. Each test starts a level through
 * HeroControlTests.StartLevel and destroys the zombie it places. It then spawns pooled zombies
 * from a prefab registered with Zombies.Register, so the test sets their hp and type. The hero
 * shoots by holding the aim axis, and the tests wait for the kill before reading the counters.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameServicesTests : EngineTest, System.IDisposable
{
    public GameServicesTests() { Debug.rethrow = true; }
    public void Dispose() { Debug.rethrow = false; }

    /// <summary>
    /// Builds a pair in the shape that Social.reportedScores stores, so Contains and Equal compare
    /// both board and score.
    /// </summary>
    static KeyValuePair<string, long> Score(string board, long score) { return new KeyValuePair<string, long>(board, score); }

    [Fact]
    public void NeverSignedInTheSignInIsRefusedAndAOneHitKillAddsToTheSavedTotalsAndTheLeaderboard()
    {
        // Totals saved from earlier play; the kill must add one to each.
        PlayerPrefs.SetInt("TotalZombieKilled", 41);
        PlayerPrefs.SetInt("TotalBasicZombieKilled", 7);
        var hud = HeroControlTests.StartLevel(out var standing);
        // With no sign-in, the start records the refusal and still reports the saved total of 41.
        Assert.Equal(1, PlayerPrefs.GetInt("RefusedPlayServices"));
        Assert.Contains(Score("<LEADERBOARD_ID_ZOMBIES>", 41), Social.reportedScores);

        Object.Destroy(standing.gameObject);
        // A 10 hp zombie 8 m straight ahead dies from one pistol hit, which takes 10 hp.
        Zombies.Register("Zombie", 10);
        var zombie = Ez.Pooly.Pooly.Spawn("Zombie", new Vector3(0f, 0f, 8f), Quaternion.identity).GetComponent<Health>();
        EngineLoop.RunFor(1f);
        Assert.Equal(10, zombie.hp);

        HeroControlTests.Pad().SetAxis(CharControler.AimVertical, 1f);
        Assert.True(EngineLoop.RunUntil(() => zombie.hp == 0, 120));
        Assert.Equal(42, PlayerPrefs.GetInt("TotalZombieKilled"));
        Assert.Equal(8, PlayerPrefs.GetInt("TotalBasicZombieKilled"));
        Assert.Equal(Score("<LEADERBOARD_ID_ZOMBIES>", 42), Social.reportedScores[Social.reportedScores.Count - 1]);

        // 150 damage kills the 100 hp hero: exactly one achievement progress report at 100 and a
        // death count of 1.
        hud.charModel.health.Damage(150);
        Assert.Equal(new KeyValuePair<string, double>("<ACHIEVEMENT_ID_DEATH_1>", 100.0), Assert.Single(Social.reportedProgress));
        Assert.Equal(1, PlayerPrefs.GetInt("TotalDeath"));
    }

    [Fact]
    public void OnlyTheHerosKillsCountAndEachZombieTypeRaisesItsOwnCounter()
    {
        HeroControlTests.StartLevel(out var standing);
        Object.Destroy(standing.gameObject);
        // glod is set on the prefab, so both spawned zombies carry it.
        Zombies.Register("Zombie", 10).GetComponent<ZombieGameServices>().glod = true;
        var trapped = Ez.Pooly.Pooly.Spawn("Zombie", new Vector3(5f, 0f, 0f), Quaternion.identity).GetComponent<Health>();
        var shot = Ez.Pooly.Pooly.Spawn("Zombie", new Vector3(0f, 0f, 8f), Quaternion.identity).GetComponent<Health>();
        EngineLoop.RunFor(1f);

        // A kill with no shooter leaves the kill count at zero.
        trapped.Damage(50);
        Assert.Equal(0, trapped.hp);
        Assert.Equal(0, GameServicesCheck.totalZombieKilled);

        HeroControlTests.Pad().SetAxis(CharControler.AimVertical, 1f);
        Assert.True(EngineLoop.RunUntil(() => shot.hp == 0, 120));
        // The shot kill raises the total, the basic counter and the glod counter together, while
        // the body builder counter stays at 0.
        Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { PlayerPrefs.GetInt("TotalZombieKilled"), PlayerPrefs.GetInt("TotalBasicZombieKilled"),
            PlayerPrefs.GetInt("TotalGlodZombieKilled"), PlayerPrefs.GetInt("TotalBodyBuilderZombieKilled") });
    }
}
