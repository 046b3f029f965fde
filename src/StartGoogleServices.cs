/*
 * Signs the player in to Google Play Games when not already authenticated: it configures the
 * client with saved games, email, a server auth code and an ID token, activates the platform as
 * the Social backend, then authenticates through Social.localUser.
 */
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class StartGoogleServices : MonoBehaviour
{ 
    static Action<bool> tm;


    public void Autenticate()
    {
        if (!PlayGamesPlatform.Instance.IsAuthenticated())
        {
            AndroidSetup();
            AndroidAuthentication();
            PlayGamesPlatform.DebugLogEnabled = true;
        }
    }

    void AndroidSetup()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
           .EnableSavedGames()
           .RequestEmail()
           .RequestServerAuthCode(false)
           .RequestIdToken()
           .Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
    }

    void AndroidAuthentication()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            if (!success)
            {
                // A refused or failed sign-in is recorded in PlayerPrefs as RefusedPlayServices
                // set to 1; a successful one stores nothing.
                PlayerPrefs.SetInt("RefusedPlayServices", 1);
                return;
            }
            return;
        });
    }

}
