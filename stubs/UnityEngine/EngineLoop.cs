// Stand-in for the Unity engine: the frame loop that the host drives (the one class Unity itself does not have),
// with the messages, coroutines, Invoke, Destroy and Time that it runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host calls Frame once per frame; Reset clears the whole engine between runs.</summary>
    public static class EngineLoop
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static event Action BeforeFrame;

        class Invocation { public MonoBehaviour target; public string method; public float time, repeat; }

        /// <summary>Runs one frame of deltaTime seconds (unscaled).</summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            BeforeFrame?.Invoke();
            SceneManagement.SceneManager.ProcessPending();
            foreach (var b in Behaviours()) if (!b.started && b.isActiveAndEnabled) { b.started = true; Call(b, "Start", null, true); }
            // FixedUpdate runs exactly once per Frame here, and Time.deltaTime inside it is the
            // frame's scaled step. Unity instead runs it zero or more times per frame in
            // fixedDeltaTime steps and reports fixedDeltaTime as deltaTime during FixedUpdate.
            foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled) Call(b, "FixedUpdate", null);
            Physics.Step();
            foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled) Call(b, "Update", null);
            foreach (var agent in Object.FindObjectsOfType<AI.NavMeshAgent>()) agent.Step();
            RunInvokes();
            RunCoroutines(false);
            foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled) Call(b, "LateUpdate", null);
            RunCoroutines(true);
            foreach (var d in destroyQueue.ToArray())
                if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
        }

        /// <summary>Runs frames until the condition holds or maxFrames pass; returns whether it holds.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < maxFrames && !condition(); i++) Frame(deltaTime);
            return condition();
        }

        /// <summary>Runs frames for the given seconds of unscaled time.</summary>
        public static void RunFor(float seconds, float deltaTime = 1f / 60f)
        {
            for (float t = 0; t < seconds; t += deltaTime) Frame(deltaTime);
        }

        /// <summary>Registers what Resources.Load returns under a path (a prefab, sprite, clip...).</summary>
        public static void RegisterResource(string path, Object asset)
        {
            if (asset is GameObject go) MakeAsset(go);
            if (asset is Component c) MakeAsset(c.gameObject);
            resources[path] = asset;
        }

        /// <summary>Registers the builder that creates a scene's objects when that scene is loaded.</summary>
        public static void RegisterScene(string sceneName, Action builder) { sceneBuilders[sceneName] = builder; }

        /// <summary>Destroys every object and clears time, prefs, resources, scenes and input.</summary>
        public static void Reset()
        {
            foreach (var go in objects) { go.destroyed = true; go.transform.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear(); coroutines.Clear(); invocations.Clear(); destroyQueue.Clear();
            resources.Clear(); sceneBuilders.Clear(); BeforeFrame = null;
            Time.Reset(); PlayerPrefs.DeleteAll(); Input.Reset(); Physics.Reset();
            Ez.Pooly.Pooly.ResetState(); Rewired.ReInput.ResetState(); PhotonNetwork.Reset();
            SceneManagement.SceneManager.Reset();
            GoogleMobileAds.Api.RewardBasedVideoAd.ResetState(); Social.ResetState();
        }

        static void MakeAsset(GameObject go)
        {
            if (go.activeInHierarchy) Deactivate(go);
            go.isAsset = true;
            go.SetActive(true);
            objects.Remove(go);
            foreach (var t in go.GetComponentsInChildren<Transform>(true)) objects.Remove(t.gameObject);
        }

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(o => !o.destroyed && !o.isAsset).ToArray(); }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components) if (c is MonoBehaviour b && !b.destroyed) list.Add(b);
            return list;
        }

        /// <summary>Awake and OnEnable for a component on an active object.</summary>
        internal static void Wake(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken) { c.awoken = true; Call(c, "Awake", null); }
            if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy && !c.destroyed) Call(c, "OnEnable", null);
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray()) if (go.activeInHierarchy) Wake(c);
            foreach (Transform child in go.transform) if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Transform child in go.transform) if (child.gameObject.activeInHierarchy) Deactivate(child.gameObject);
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b && b.enabled && c.awoken && !c.destroyed) Call(c, "OnDisable", null);
            coroutines.RemoveAll(r => r.owner != null && r.owner.gameObject == go);
        }

        internal static void ScheduleDestroy(Object obj, float time) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, time)); }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) { if (c.awoken) Call(c, "OnDestroy", null); c.destroyed = true; }
                go.transform.destroyed = true;
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
                coroutines.RemoveAll(r => r.owner != null && r.owner.gameObject == go);
                invocations.RemoveAll(i => i.target.gameObject == go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.enabled && c.awoken && c.gameObject.activeInHierarchy) Call(c, "OnDisable", null);
                if (c.awoken) Call(c, "OnDestroy", null);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                coroutines.RemoveAll(r => r.owner == c);
                invocations.RemoveAll(i => i.target == c);
            }
            else obj.destroyed = true;
        }

        /// <summary>Destroys every scene object not kept by DontDestroyOnLoad (or only those of one scene).</summary>
        internal static void ClearScene(string onlyScene)
        {
            foreach (var go in objects.ToArray())
            {
                if (go.destroyed || go.transform.parent != null) continue;
                if (onlyScene == null ? go.scene.name == "DontDestroyOnLoad" : go.scene.name != onlyScene) continue;
                DestroyNow(go);
            }
        }

        static MethodInfo Find(Type type, string name, int args)
        {
            var key = type.FullName + "." + name + "/" + args;
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethod);
            if (m == null && args == 1) m = Find(type, name, 0);
            methods[key] = m;
            return m;
        }

        /// <summary>Calls a message by name (any visibility); an IEnumerator message runs as a coroutine.</summary>
        internal static object Call(Object target, string name, object arg, bool asCoroutine = false)
        {
            var m = Find(target.GetType(), name, arg == null ? 0 : 1);
            if (m == null && arg == null) m = Find(target.GetType(), name, 1);
            if (m == null) return null;
            object result;
            try
            {
                result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                // Unity logs an exception thrown from a message and carries on with the frame.
                // Here it is also rethrown to the host when Debug.rethrow is set.
                if (Debug.rethrow) throw e.InnerException;
                return null;
            }
            if (asCoroutine && result is IEnumerator routine && target is MonoBehaviour mb) return StartCoroutine(mb, routine);
            return result;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var c in coroutines.Where(c => c.owner == owner && match(c)).ToArray()) { c.done = true; coroutines.Remove(c); }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || !coroutines.Contains(c)) continue;
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); continue; }
                if (c.Ready(endOfFrame)) Advance(c);
            }
        }

        static void Advance(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true; coroutines.Remove(c);
                    // As with messages, a throwing coroutine is logged and ended as in Unity, but
                    // here the exception is also rethrown when Debug.rethrow is set.
                    if (Debug.rethrow) throw;
                    return;
                }
                if (!more) { c.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.Wait(y);
                if (y is Coroutine other && other.done) continue;
                return;
            }
            c.done = true;
            coroutines.Remove(c);
        }

        internal static void Invoke(MonoBehaviour target, string method, float time, float repeat)
        {
            invocations.Add(new Invocation { target = target, method = method, time = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invocations.RemoveAll(i => i.target == target && (method == null || i.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return invocations.Any(i => i.target == target && (method == null || i.method == method));
        }
        static void RunInvokes()
        {
            foreach (var i in invocations.OrderBy(x => x.time).ToArray())
            {
                if (i.time > Time.time || !invocations.Contains(i)) continue;
                if (i.target == null) { invocations.Remove(i); continue; }
                if (i.repeat > 0f) i.time += i.repeat; else invocations.Remove(i);
                if (i.target.gameObject.activeInHierarchy) Call(i.target, i.method, null, true);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly IEnumerator Root;
        internal readonly string MethodName;
        internal bool done;
        object waitingFor;
        int frame;
        float until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            Root = routine;
            MethodName = routine.GetType().Name.Split('>')[0].TrimStart('<');
            stack.Push(routine);
        }

        internal void Wait(object y)
        {
            waitingFor = y;
            frame = Time.frameCount;
            if (y is WaitForSeconds s) until = Time.time + s.seconds;
            if (y is WaitForSecondsRealtime r) until = Time.realtimeSinceStartup + r.waitTime;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (waitingFor is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            switch (waitingFor)
            {
                case WaitForSeconds _: return Time.time >= until;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= until;
                case Coroutine other: return other.done;
                case CustomYieldInstruction custom: return !custom.keepWaiting;
                case AsyncOperation op: return op.isDone;
                // WaitForFixedUpdate has no case of its own, so it resumes like null: in the first
                // later frame, after Update. In Unity it resumes right after the next FixedUpdate.
                default: return Time.frameCount > frame;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        readonly float end;
        public WaitForSecondsRealtime(float time) { waitTime = time; end = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < end; } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// realtimeSinceStartup is the sum of the unscaled steps passed to Frame, not wall-clock
        /// time as in Unity, so realtime waits advance only as frames run. For example, RunFor(1f)
        /// at 1/60 moves it by about one second however long the host takes.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// fixedTime simply equals time here, while Unity advances it in whole fixedDeltaTime
        /// steps.
        /// </summary>
        public static float fixedTime { get { return time; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        internal static float levelLoadTime;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = unscaledTime = levelLoadTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
