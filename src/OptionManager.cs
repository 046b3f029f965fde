/*
 * Opens the platform leaderboard UI when its button handler runs.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class OptionManager : MonoBehaviour {

    public void ButtomRankingGoogle()
    {
        Social.ShowLeaderboardUI();
    }
}
