// Replacement for the GameSparks client library: GS, the session (auth token) and the queue that hands answers back on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameSparks.Core
{
    /// <summary>The client's session state as the game reads it.</summary>
    public class GSPlatformState
    {
        public string AuthToken { get; internal set; }
        public string UserId { get; internal set; }
    }

    public static class GS
    {
        static readonly GSPlatformState platform = new GSPlatformState();
        static readonly Queue<Action> pending = new Queue<Action>();
        static GSPump pump;

        public static GSPlatformState GSPlatform { get { return platform; } }

        /// <summary>True once an authentication answer has been delivered, until the session is reset.</summary>
        public static bool Authenticated { get { return platform.AuthToken != null; } }

        /// <summary>Queues a callback for the pump's next Update, creating the pump object on first use.</summary>
        internal static void Post(Action deliver)
        {
            if (pump == null)
            {
                var go = new GameObject("GameSparks Pump");
                UnityEngine.Object.DontDestroyOnLoad(go);
                pump = go.AddComponent<GSPump>();
            }
            pending.Enqueue(deliver);
        }

        /// <summary>Runs the callbacks queued before this call; those they queue wait for the next frame.</summary>
        internal static void Deliver()
        {
            for (int n = pending.Count; n > 0 && pending.Count > 0; n--)
            {
                var deliver = pending.Dequeue();
                try { deliver(); }
                catch (Exception e) { Debug.LogError(e.ToString()); }
            }
        }

        internal static void SetSession(string authToken, string userId)
        {
            platform.AuthToken = authToken;
            platform.UserId = userId;
        }

        internal static void ResetClient()
        {
            SetSession(null, null);
            pending.Clear();
            Api.Messages.ScriptMessage.ClearListeners();
        }
    }

    /// <summary>Hidden object that delivers the queued answers on Unity's main loop, one batch per frame.</summary>
    internal sealed class GSPump : MonoBehaviour
    {
        void Update() { GS.Deliver(); }
    }
}
