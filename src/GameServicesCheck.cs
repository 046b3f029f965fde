/*
 * Keeps lifetime counters for zombie kills, player kills, deaths and 1x1, 2x2 and battle royale
 * wins in static fields mirrored to PlayerPrefs, and reports them to GameServices as achievement
 * unlocks and leaderboard scores. LoadSave must run before any Check method, because the counters
 * otherwise start at 0 and the first increment would write that low value over the saved total.
 * Each Check method increments one counter and unlocks an achievement only when the new count
 * equals a listed threshold. It then saves, and sometimes also submits a score. The zombie
 * counters are not incremented in this file; it only submits and saves them.
 */
using UnityEngine;

/// <summary>
/// A static class gets no Unity messages, so Awake never runs; LoadingScreen calls LoadSave
/// where the game services start.
/// </summary>
public static class GameServicesCheck{
    /// <summary>
    /// Counters that the achievement thresholds are tested against. Static fields are not shown in
    /// the Inspector, so the header only groups them in the source.
    /// </summary>
    [Header("Achievements")]
    public static int totalBasicZombieKilled;
    public static int totalGlodZombieKilled;
    public static int totalBodyBuilderZombieKilled;

    public static int totalWin1x1;
    public static int totalWin2x2;
    public static int totalWinBattleRoyale;

    public static int deathCount;


    /// <summary>
    /// Totals submitted to leaderboards; totalKillPlayers also drives the player-kill achievements.
    /// </summary>
    [Header("Leaderboards")]
    public static int totalZombieKilled;
    public static int totalKillPlayers;

    static void Awake(){
        LoadSave();
    }

    /// <summary>
    /// Missing keys read as 0, so a fresh install starts every counter at zero. The final
    /// SendAllScores pushes the loaded totals so the leaderboards match the saved state.
    /// </summary>
    public static void LoadSave(){
        totalBasicZombieKilled = PlayerPrefs.GetInt("TotalBasicZombieKilled", 0);
        totalGlodZombieKilled = PlayerPrefs.GetInt("TotalGlodZombieKilled", 0);
        totalBodyBuilderZombieKilled = PlayerPrefs.GetInt("TotalBodyBuilderZombieKilled", 0);
        deathCount = PlayerPrefs.GetInt("TotalDeath", 0);

        totalWin1x1 = PlayerPrefs.GetInt("TotalWin1x1", 0);
        totalWin2x2 = PlayerPrefs.GetInt("TotalWin2x2", 0);
        totalWinBattleRoyale = PlayerPrefs.GetInt("TotalWinBattleRoyale", 0);

        totalKillPlayers = PlayerPrefs.GetInt("TotalKillPlayers", 0);
        totalZombieKilled = PlayerPrefs.GetInt("TotalZombieKilled", 0);

        SendAllScores();
    }

    /// <summary>
    /// Persists only the four zombie counters; deaths, player kills and wins are written by their
    /// own Check methods.
    /// </summary>
    public static void SaveZombies(){
        PlayerPrefs.SetInt("TotalZombieKilled", totalZombieKilled);
        PlayerPrefs.SetInt("TotalBasicZombieKilled", totalBasicZombieKilled);
        PlayerPrefs.SetInt("TotalGlodZombieKilled", totalGlodZombieKilled);
        PlayerPrefs.SetInt("TotalBodyBuilderZombieKilled", totalBodyBuilderZombieKilled);
    }

    /// <summary>
    /// All three win counters are written together, so a win in one mode also rewrites the other
    /// two with their current values.
    /// </summary>
    private static void SaveMultiplayerStats(){
        PlayerPrefs.SetInt("TotalWin1x1", totalWin1x1);
        PlayerPrefs.SetInt("TotalWin2x2", totalWin2x2);
        PlayerPrefs.SetInt("TotalWinBattleRoyale", totalWinBattleRoyale);
    }

    public static void AchievementCompletTutorial(){
        GameServices.UnlockAchievement("<ACHIEVEMENT_ID_FINISH_TUTORIAL>");
    }

    /// <summary>
    /// Thresholds use equality, not &gt;=, so each unlock fires only on the call that reaches it. A
    /// saved count of 99 becomes 100 here and unlocks the second achievement, while every later
    /// death unlocks nothing.
    /// </summary>
    public static void CheckAchievementDeath(){
        deathCount++;

        if (deathCount == 1){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_DEATH_1>");
        }
        else if (deathCount == 100){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_DEATH_100>");
        }

        // Saved on every death, so the count is stored even if no other save follows.
        PlayerPrefs.SetInt("TotalDeath", deathCount);
    }

    /// <summary>
    /// Uses the same exact-match scheme across eleven thresholds from 1 to 2000. Only the counter
    /// is saved here; the kills leaderboard is updated by SendScoreTotalPlayersKill or
    /// SendAllScores.
    /// </summary>
    public static void CheckKillPlayerAchievement(){
        totalKillPlayers++;

        if (totalKillPlayers == 1){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_KILL_PLAYERS_1>");
        }
        else if (totalKillPlayers == 3){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_KILL_PLAYERS_3>");
        }
        else if (totalKillPlayers == 10){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_KILL_PLAYERS_10>");
        }
        else if (totalKillPlayers == 20){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_KILL_PLAYERS_20>");
        }
        else if (totalKillPlayers == 50){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_KILL_PLAYERS_50>");
        }
        else if (totalKillPlayers == 100){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_KILL_PLAYERS_100>");
        }
        else if (totalKillPlayers == 250){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_KILL_PLAYERS_250>");
        }
        else if (totalKillPlayers == 500){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_KILL_PLAYERS_500>");
        }
        else if (totalKillPlayers == 750){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_KILL_PLAYERS_750>");
        }
        else if (totalKillPlayers == 1000){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_KILL_PLAYERS_1000>");
        }
        else if (totalKillPlayers == 2000){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_KILL_PLAYERS_2000>");
        }

        PlayerPrefs.SetInt("TotalKillPlayers", totalKillPlayers);
    }

    /// <summary>
    /// Unlocks at exactly 1, 5 or 50 wins, then saves and submits only the 1x1 leaderboard.
    /// </summary>
    public static void CheckWin1x1Achievement(){
        totalWin1x1++;

        if (totalWin1x1 == 1){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_WIN_1X1_1>");
        }

        else if (totalWin1x1 == 5){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_WIN_1X1_5>");
        }

        else if (totalWin1x1 == 50){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_WIN_1X1_50>");
        }

        SaveMultiplayerStats();
        SendScoreDeathMatch1x1();
    }

    /// <summary>
    /// Mirrors the 1x1 method for the 2x2 counter and leaderboard.
    /// </summary>
    public static void CheckWin2x2Achievement(){
        totalWin2x2++;

        if (totalWin2x2 == 1){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_WIN_2X2_1>");
        }

        else if (totalWin2x2 == 5){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_WIN_2X2_5>");
        }

        else if (totalWin2x2 == 50){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_WIN_2X2_50>");
        }

        SaveMultiplayerStats();
        SendScoreDeathMatch2x2();
    }

    /// <summary>
    /// Unlike the other win checks, this submits all five leaderboards rather than one, and does so
    /// before saving. The order does not matter, because submission reads the in-memory fields.
    /// </summary>
    public static void CheckWinBattleRoyaleAchievement(){
        totalWinBattleRoyale++;

        if (totalWinBattleRoyale == 1){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_BATTLE_ROYALE_1>");
        }
        else if (totalWinBattleRoyale == 5){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_BATTLE_ROYALE_5>");
        }
        else if (totalWinBattleRoyale == 50){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_BATTLE_ROYALE_50>");
        }

        SendAllScores();
        SaveMultiplayerStats();
    }

    /// <summary>
    /// The level comes from the caller and nothing is stored; only 2, 5, 10 and 15 unlock anything.
    /// </summary>
    public static void CheckLevelUpAchievement(int level){
        if (level == 2){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_LEVEL_2>");
        } else if (level == 5){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_LEVEL_5>");
        } else if (level == 10){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_LEVEL_10>");
        } else if (level == 15){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_LEVEL_15>");
        }
    }

    /// <summary>
    /// Increments nothing. It submits whatever totalZombieKilled holds and persists the four zombie
    /// counters, so any increment must happen before the call.
    /// </summary>
    public static void CheckZombieAchievments(){
        GameServices.AddScoreToLeaderboard("<LEADERBOARD_ID_ZOMBIES>", totalZombieKilled);
        SaveZombies();
    }

    private static void CheckBasicZombieAchievments(){
    }

    private static void CheckGlodZombieAchievments(){
    }

    private static void CheckBodyBuilderZombieAchievments(){
    }

    /// <summary>
    /// There is no counter or check, so each call requests the same unlock.
    /// </summary>
    public static void CheckBuyFirtHero(){
        GameServices.UnlockAchievement("<ACHIEVEMENT_ID_BUY_HERO>");
    }

    public static void CheckBuyFirtHeroSkin(){
        GameServices.UnlockAchievement("<ACHIEVEMENT_ID_BUY_HERO_SKIN>");
    }

    public static void CheckBuyFirtWeapon(){
        GameServices.UnlockAchievement("<ACHIEVEMENT_ID_BUY_WEAPON>");
    }

    public static void CheckBuyFirtWeaponSkin(){
        GameServices.UnlockAchievement("<ACHIEVEMENT_ID_BUY_WEAPON_SKIN>");
    }

    /// <summary>
    /// These are separate ifs, but at most one can match a given value; a wave number other than 5,
    /// 10, 15, 20 or 50 unlocks nothing.
    /// </summary>
    public static void SendWaveAchievments(int waveValor){
        if (waveValor == 5){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_WAVE_SURVIVAL_5>");
        }

        if (waveValor == 10){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_WAVE_SURVIVAL_10>");
        }

        if (waveValor == 15){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_WAVE_SURVIVAL_15>");
        }

        if (waveValor == 20){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_WAVE_SURVIVAL_20>");
        }

        if (waveValor == 50){
            GameServices.UnlockAchievement("<ACHIEVEMENT_ID_WAVE_SURVIVAL_50>");
        }
    }

    /// <summary>
    /// Makes the same submission as CheckZombieAchievments, without saving.
    /// </summary>
    public static void SendScoreZombieKilled(){
        GameServices.AddScoreToLeaderboard("<LEADERBOARD_ID_ZOMBIES>", totalZombieKilled);
    }

    public static void SendScoreTotalPlayersKill(){
        GameServices.AddScoreToLeaderboard("<LEADERBOARD_ID_KILLS>", totalKillPlayers);
    }

    private static void SendScoreDeathMatch1x1(){
        GameServices.AddScoreToLeaderboard("<LEADERBOARD_ID_1X1_WINS>", totalWin1x1);
    }

    private static void SendScoreDeathMatch2x2(){
        GameServices.AddScoreToLeaderboard("<LEADERBOARD_ID_2X2_WINS>", totalWin2x2);
    }

    private static void SendScoreBattleRoyale(){
        GameServices.AddScoreToLeaderboard("<LEADERBOARD_ID_BATTLE_ROYALE_WINS>", totalWinBattleRoyale);
    }

    /// <summary>
    /// Submits the current in-memory value to all five leaderboards; called from LoadSave and after
    /// a battle royale win.
    /// </summary>
    public static void SendAllScores(){
        SendScoreTotalPlayersKill();
        SendScoreZombieKilled();
        SendScoreDeathMatch1x1();
        SendScoreDeathMatch2x2();
        SendScoreBattleRoyale();
    }

    /// <summary>
    /// The string comparison is exact and case-sensitive; any other name, including null, submits
    /// nothing.
    /// </summary>
    public static void SendBestSurvival(string nameScore, int valor){
        if (nameScore == "Stars"){
            GameServices.AddScoreToLeaderboard("<LEADERBOARD_ID_STARS>", valor);
        }

        if (nameScore == "Waves"){
            GameServices.AddScoreToLeaderboard("<LEADERBOARD_ID_WAVES>", valor);
        }
    }
}
