/*
 * Static wrappers over Unity's Social API and the Play Games platform. Sign-in only logs its
 * result, and the reporting calls ignore whether they succeeded.
 */
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Play Games sign-in, achievements and leaderboards, through Unity's Social API.
/// </summary>
public static class GameServices
{
    public static void SingIn()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            Debug.Log("Play Games sign-in: " + success);
        });
    }

    public static void SingOut()
    {
        PlayGamesPlatform.Instance.SignOut();
    }

    public static void UnlockAchievement(string achievementID)
    {
        // Progress 100.0 reports the achievement as fully complete, so one call unlocks it.
        Social.ReportProgress(achievementID, 100.0, (bool success) => { });
    }

    public static void AddScoreToLeaderboard(string leaderboardID, long score)
    {
        Social.ReportScore(score, leaderboardID, (bool success) => { });
    }
}
