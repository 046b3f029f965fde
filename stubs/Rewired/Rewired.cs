// Replacement for Rewired: players whose axes and buttons the host sets; each frame the input event delegates are called.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum UpdateLoopType { Update, FixedUpdate, OnGUI }

    public enum InputActionEventType
    {
        Update, ButtonPressed, ButtonJustPressed, ButtonJustReleased, AxisActive, AxisInactive, AxisActiveOrJustInactive
    }

    public static class ReInput
    {
        public static readonly PlayerHelper players = new PlayerHelper();

        public sealed class PlayerHelper
        {
            internal readonly Dictionary<int, Player> all = new Dictionary<int, Player>();

            /// <summary>
            /// Any id gives a player, created on first request, unlike Rewired, which returns null
            /// for an id it has no player for.
            /// </summary>
            public Player GetPlayer(int playerId)
            {
                if (!all.TryGetValue(playerId, out var p)) all[playerId] = p = new Player(playerId);
                return p;
            }
        }

        /// <summary>Forgets every player (for a fresh engine).</summary>
        internal static void ResetState() { players.all.Clear(); }

        // Once per frame, before the behaviours' Update: latch last frame's values, then fire the delegates.
        internal static void Hook() { EngineLoop.BeforeFrame -= Tick; EngineLoop.BeforeFrame += Tick; }
        static void Tick() { foreach (var p in new List<Player>(players.all.Values)) p.Tick(); }
    }

    public sealed class Player
    {
        sealed class Listener
        {
            public Action<InputActionEventData> callback;
            public UpdateLoopType loop;
            public InputActionEventType type;
            public string action;
        }

        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        readonly Dictionary<string, float> previous = new Dictionary<string, float>();
        readonly Dictionary<string, float> lastFrame = new Dictionary<string, float>();
        readonly List<Listener> listeners = new List<Listener>();

        internal Player(int id) { this.id = id; }

        public int id { get; }

        /// <summary>Host: the axis value of an action, held until set again.</summary>
        public void SetAxis(string actionName, float value) { values[actionName] = value; ReInput.Hook(); }
        /// <summary>Host: whether an action's button is held, until set again.</summary>
        public void SetButton(string actionName, bool pressed) { SetAxis(actionName, pressed ? 1f : 0f); }

        public float GetAxis(string actionName) { return Value(values, actionName); }
        public float GetAxisPrev(string actionName) { return Value(previous, actionName); }
        public bool GetButton(string actionName) { return GetAxis(actionName) != 0f; }
        public bool GetButtonDown(string actionName) { return GetButton(actionName) && GetAxisPrev(actionName) == 0f; }
        public bool GetButtonUp(string actionName) { return !GetButton(actionName) && GetAxisPrev(actionName) != 0f; }

        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, string actionName)
        {
            if (callback == null) return;
            listeners.Add(new Listener { callback = callback, loop = updateLoop, type = eventType, action = actionName });
            ReInput.Hook();
        }

        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType)
        {
            AddInputEventDelegate(callback, updateLoop, eventType, null);
        }

        public void RemoveInputEventDelegate(Action<InputActionEventData> callback)
        {
            listeners.RemoveAll(l => l.callback == callback);
        }

        static float Value(Dictionary<string, float> from, string action)
        {
            // An action that was never set reads as 0 here, without the error Rewired logs for an
            // action name it does not know.
            return action != null && from.TryGetValue(action, out var v) ? v : 0f;
        }

        internal void Tick()
        {
            previous.Clear();
            foreach (var pair in lastFrame) previous[pair.Key] = pair.Value;
            lastFrame.Clear();
            foreach (var pair in values) lastFrame[pair.Key] = pair.Value;
            // Every delegate fires here, once per frame before Update, whatever UpdateLoopType it
            // was added with; Rewired calls each one in the loop it asked for, such as FixedUpdate
            // or OnGUI.
            foreach (var l in listeners.ToArray())
            {
                if (!listeners.Contains(l)) continue;
                foreach (var action in l.action != null ? new[] { l.action } : new List<string>(values.Keys).ToArray())
                    if (Fires(l.type, GetAxis(action), GetAxisPrev(action)))
                        l.callback(new InputActionEventData(this, action, l.type, l.loop));
            }
        }

        static bool Fires(InputActionEventType type, float now, float before)
        {
            switch (type)
            {
                case InputActionEventType.ButtonPressed: return now != 0f;
                case InputActionEventType.ButtonJustPressed: return now != 0f && before == 0f;
                case InputActionEventType.ButtonJustReleased: return now == 0f && before != 0f;
                case InputActionEventType.AxisActive: return now != 0f;
                case InputActionEventType.AxisInactive: return now == 0f;
                case InputActionEventType.AxisActiveOrJustInactive: return now != 0f || before != 0f;
                default: return true;
            }
        }
    }

    /// <summary>What a delegate receives: the player, action and event; a default value reads as no input.</summary>
    public struct InputActionEventData
    {
        readonly Player owner;

        internal InputActionEventData(Player player, string actionName, InputActionEventType eventType, UpdateLoopType updateLoop)
        {
            owner = player;
            this.actionName = actionName;
            this.eventType = eventType;
            this.updateLoop = updateLoop;
        }

        public string actionName { get; }
        public InputActionEventType eventType { get; }
        public UpdateLoopType updateLoop { get; }
        public Player player { get { return owner; } }
        public int playerId { get { return owner != null ? owner.id : -1; } }

        public float GetAxis() { return owner != null ? owner.GetAxis(actionName) : 0f; }
        public float GetAxisPrev() { return owner != null ? owner.GetAxisPrev(actionName) : 0f; }
        public bool GetButton() { return owner != null && owner.GetButton(actionName); }
        public bool GetButtonDown() { return owner != null && owner.GetButtonDown(actionName); }
        public bool GetButtonUp() { return owner != null && owner.GetButtonUp(actionName); }
    }
}

namespace Rewired.Integration.UnityUI
{
    /// <summary>Only named by a using line in src/; this type just makes the namespace exist.</summary>
    internal static class NamespaceMarker { }
}
