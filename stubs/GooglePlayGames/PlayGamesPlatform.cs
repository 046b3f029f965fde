// Stand-in for the Google Play Games service: set-up and events are recorded; no player is ever signed in.
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
    public sealed class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;

        /// <summary>The platform object (made on first use, as InitializeInstance would).</summary>
        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

        public static bool DebugLogEnabled { get; set; }

        /// <summary>The configuration given to InitializeInstance, and whether Activate ran.</summary>
        internal static PlayGamesClientConfiguration configuration;
        internal static bool activated;

        readonly PlayGamesEvents events = new PlayGamesEvents();

        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            configuration = config;
            instance = new PlayGamesPlatform();
        }

        /// <summary>Makes Play Games the handler behind Social; the stand-in's Social is already that handler.</summary>
        public static PlayGamesPlatform Activate()
        {
            activated = true;
            Debug.Log("[PlayGames] activated");
            return Instance;
        }

        public bool IsAuthenticated() { return Social.localUser.authenticated; }
        /// <summary>Never signed in, so there is nothing to sign out of.</summary>
        public void SignOut() { }

        public PlayGamesEvents Events { get { return events; } }
    }

    /// <summary>Game events (counters): each increment is recorded in the order it was sent.</summary>
    public sealed class PlayGamesEvents
    {
        internal readonly List<KeyValuePair<string, uint>> increments = new List<KeyValuePair<string, uint>>();

        public void IncrementEvent(string eventId, uint stepsToIncrement)
        {
            increments.Add(new KeyValuePair<string, uint>(eventId, stepsToIncrement));
            if (PlayGamesPlatform.DebugLogEnabled) Debug.Log("[PlayGames] event " + eventId + " +" + stepsToIncrement);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>The sign-in options a game asks for; kept as set.</summary>
    public sealed class PlayGamesClientConfiguration
    {
        internal bool savedGames, email, idToken, serverAuthCode;

        public sealed class Builder
        {
            readonly PlayGamesClientConfiguration config = new PlayGamesClientConfiguration();
            public Builder EnableSavedGames() { config.savedGames = true; return this; }
            public Builder RequestEmail() { config.email = true; return this; }
            public Builder RequestIdToken() { config.idToken = true; return this; }
            public Builder RequestServerAuthCode(bool forceRefresh) { config.serverAuthCode = true; return this; }
            public PlayGamesClientConfiguration Build() { return config; }
        }
    }
}
