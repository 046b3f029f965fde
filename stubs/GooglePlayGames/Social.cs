// Stand-in for the platform sign-in behind UnityEngine.Social: never signed in; achievement and leaderboard reports are accepted and recorded.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static readonly LocalUser user = new LocalUser();

        /// <summary>Every ReportProgress and ReportScore, in the order sent (tests read these).</summary>
        internal static readonly List<KeyValuePair<string, double>> reportedProgress = new List<KeyValuePair<string, double>>();
        internal static readonly List<KeyValuePair<string, long>> reportedScores = new List<KeyValuePair<string, long>>();

        public static ILocalUser localUser { get { return user; } }
        internal static void ResetState() { reportedProgress.Clear(); reportedScores.Clear(); }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            reportedProgress.Add(new KeyValuePair<string, double>(achievementID, progress));
            Debug.Log("[Social] achievement " + achievementID + " " + progress);
            if (callback != null) callback(true);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            reportedScores.Add(new KeyValuePair<string, long>(board, score));
            Debug.Log("[Social] score " + score + " on " + board);
            if (callback != null) callback(true);
        }

        public static void ShowAchievementsUI() { Debug.Log("[Social] achievements UI (not signed in)"); }
        public static void ShowLeaderboardUI() { Debug.Log("[Social] leaderboard UI (not signed in)"); }

        /// <summary>The sign-in attempt: the service answers on the next frame that nobody is signed in.</summary>
        sealed class LocalUser : ILocalUser
        {
            // Nobody ever signs in, so there is no player id or name to give.
            public bool authenticated { get { return false; } }
            public string id { get { return ""; } }
            public string userName { get { return ""; } }

            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("[Social] sign-in requested: not signed in");
                Action answer = null;
                answer = () => { EngineLoop.BeforeFrame -= answer; if (callback != null) callback(false); };
                EngineLoop.BeforeFrame += answer;
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        string id { get; }
        string userName { get; }
    }
}
