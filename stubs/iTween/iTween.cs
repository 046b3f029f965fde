// Replacement for iTween: one component per tween that moves, scales or punches its object over frames; path points by Catmull-Rom.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutSine, easeInExpo, easeOutCirc, easeInBack, easeOutBounce }
    public enum LoopType { none, loop, pingPong }

    enum Kind { Move, Scale, PunchScale }

    Kind kind;
    Vector3 from, to;            // punch: from = resting scale, to = amount
    float duration = 1f, elapsed;
    EaseType ease = EaseType.linear;
    LoopType loop = LoopType.none;
    string onComplete;
    bool forward = true, finished;

    /// <summary>Pairs of name, value into a Hashtable (names lower-cased).</summary>
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        // An odd trailing argument is silently dropped here, unlike iTween's own Hash, which logs
        // an error for an odd count and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i].ToString().ToLowerInvariant()] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
    public static void MoveTo(GameObject target, Hashtable args)
    {
        var end = args["position"] is Transform t ? t.position : args["position"] is Vector3 v ? v : target.transform.position;
        Launch(target, Kind.Move, target.transform.position, end, args);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Launch(target, Kind.Scale, target.transform.localScale, scale, Hash("time", time));
    }

    public static void PunchScale(GameObject target, Vector3 amount, float time) { PunchScale(target, Hash("amount", amount, "time", time)); }
    public static void PunchScale(GameObject target, Hashtable args)
    {
        var amount = args["amount"] is Vector3 v ? v : Vector3.zero;
        var running = Running(target, Kind.PunchScale);
        Launch(target, Kind.PunchScale, running != null ? running.from : target.transform.localScale, amount, args);
    }

    /// <summary>Ends every tween on the object where it is (a punch returns to its resting scale).</summary>
    public static void Stop(GameObject target)
    {
        if (target == null) return;
        foreach (var tween in target.GetComponents<iTween>()) tween.Halt();
    }

    /// <summary>Draws the path in the editor; nothing is drawn here.</summary>
    public static void DrawPath(Transform[] path) { }

    public static void PutOnPath(GameObject target, Transform[] path, float percent)
    {
        target.transform.position = PointOnPath(path, percent);
    }

    /// <summary>The point at percent (0..1) along a Catmull-Rom curve through the path nodes, each span an equal share.</summary>
    public static Vector3 PointOnPath(Transform[] path, float percent)
    {
        int n = path.Length;
        if (n == 0) return Vector3.zero;
        if (n == 1) return path[0].position;
        float spans = n - 1, u = Mathf.Clamp01(percent) * spans;
        int i = Mathf.Min((int)u, n - 2);
        float t = u - i;
        Vector3 p0 = path[Mathf.Max(i - 1, 0)].position, p1 = path[i].position;
        Vector3 p2 = path[i + 1].position, p3 = path[Mathf.Min(i + 2, n - 1)].position;
        // Uniform Catmull-Rom: passes through p1 at t=0 and p2 at t=1, tangents from the neighbours.
        return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
    }

    static iTween Running(GameObject target, Kind kind)
    {
        foreach (var tween in target.GetComponents<iTween>()) if (tween.kind == kind && !tween.finished) return tween;
        return null;
    }

    static void Launch(GameObject target, Kind kind, Vector3 from, Vector3 to, Hashtable args)
    {
        if (target == null) return;
        var old = Running(target, kind);
        if (old != null) { old.finished = true; Destroy(old); }
        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.from = from;
        tween.to = to;
        if (args["time"] != null) tween.duration = Convert.ToSingle(args["time"]);
        if (args["easetype"] != null) tween.ease = args["easetype"] is EaseType e ? e : (EaseType)Enum.Parse(typeof(EaseType), args["easetype"].ToString(), true);
        if (args["looptype"] != null) tween.loop = args["looptype"] is LoopType l ? l : (LoopType)Enum.Parse(typeof(LoopType), args["looptype"].ToString(), true);
        // Only time, easetype, looptype and oncomplete are read. Keys that iTween itself honours,
        // such as delay and oncompletetarget, are ignored here, so the completion message always
        // goes to the tweened object.
        tween.onComplete = args["oncomplete"] as string;
    }

    void Update()
    {
        if (finished) return;
        elapsed += Time.deltaTime;
        float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
        Apply(forward ? t : 1f - t);
        if (t < 1f) return;
        if (loop == LoopType.none)
        {
            finished = true;
            if (!string.IsNullOrEmpty(onComplete)) gameObject.SendMessage(onComplete, SendMessageOptions.DontRequireReceiver);
            Destroy(this);
            return;
        }
        elapsed = 0f;
        if (loop == LoopType.pingPong) forward = !forward;
    }

    void Apply(float t)
    {
        switch (kind)
        {
            case Kind.Move: transform.position = Vector3.LerpUnclamped(from, to, Ease(ease, t)); break;
            case Kind.Scale: transform.localScale = Vector3.LerpUnclamped(from, to, Ease(ease, t)); break;
            // Two swings that die away: out toward the amount, back past rest, and settle at rest when t = 1.
            case Kind.PunchScale: transform.localScale = from + to * (Mathf.Sin(t * Mathf.PI * 4f) * (1f - t)); break;
        }
    }

    void Halt()
    {
        if (kind == Kind.PunchScale && !finished) transform.localScale = from;
        finished = true;
        Destroy(this);
    }

    static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI * 0.5f);
            case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case EaseType.easeOutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
            case EaseType.easeInBack: return t * t * (2.70158f * t - 1.70158f);
            case EaseType.easeOutBounce:
                if (t < 1f / 2.75f) return 7.5625f * t * t;
                if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
            default: return t;
        }
    }
}
