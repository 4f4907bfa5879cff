// Stand-in for the iTween plug-in: MoveTo, RotateTo, RotateAdd, PunchScale (and the ScaleTo that
// iTweenEvent plays), Hash and EaseType. Each tween is a component on the tweened object that runs over its
// "time" after its "delay", in seconds of the frame clock, moves or turns the object for real, and on
// completion sends "oncomplete" with "oncompleteparams" to "oncompletetarget" (default: the tweened object).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only four ease types exist here, while iTween's EaseType has many more, such as spring,
    /// bounce and the quad curves.
    /// </summary>
    public enum EaseType { linear, easeOutSine, easeInCirc, easeOutExpo }

    enum Kind { Move, Rotate, RotateAdd, Scale, Punch }

    Kind kind;
    Hashtable args;
    float time, delay, elapsed;
    EaseType ease;
    bool running;
    Vector3 from, to;

    /// <summary>
    /// An odd trailing argument is silently dropped here, while iTween's Hash logs an error and
    /// returns null for an odd count.
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }
    public static void RotateTo(GameObject target, Vector3 rotation, float time) { RotateTo(target, Hash("rotation", rotation, "time", time)); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args); }
    public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, Kind.RotateAdd, args); }
    public static void PunchScale(GameObject target, Vector3 amount, float time) { PunchScale(target, Hash("amount", amount, "time", time)); }
    public static void PunchScale(GameObject target, Hashtable args) { Launch(target, Kind.Punch, args); }
    /// <summary>
    /// ScaleTo is internal here, while iTween's ScaleTo is public.
    /// </summary>
    internal static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }

    static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        // A new tween of the same kind replaces the one running on that object.
        foreach (iTween old in target.GetComponents<iTween>())
            if (Group(old.kind) == Group(kind)) { Destroy(old); old.enabled = false; }
        iTween t = target.AddComponent<iTween>();
        t.kind = kind;
        t.args = args;
        t.time = Number(args, "time", 1);
        t.delay = Number(args, "delay", 0);
        t.ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : kind == Kind.Punch ? EaseType.linear : EaseType.easeOutExpo;
    }

    static Kind Group(Kind k) { return k == Kind.RotateAdd ? Kind.Rotate : k; }

    static float Number(Hashtable args, string key, float fallback)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    static Vector3 Vector(object value)
    {
        return value is Transform t ? t.position : (Vector3)value;
    }

    void Begin()
    {
        running = true;
        switch (kind)
        {
            case Kind.Move: from = transform.position; to = Vector(args["position"]); break;
            case Kind.Rotate: from = transform.eulerAngles; to = args["rotation"] is Transform r ? r.eulerAngles : (Vector3)args["rotation"]; break;
            case Kind.RotateAdd: from = transform.eulerAngles; to = from + (Vector3)args["amount"]; break;
            case Kind.Scale: from = transform.localScale; to = args.ContainsKey("scale") ? (Vector3)args["scale"] : Vector3.one; break;
            case Kind.Punch: from = transform.localScale; to = (Vector3)args["amount"]; break;
        }
        if (kind == Kind.Rotate)
            for (int i = 0; i < 3; i++) // the shortest way round, as iTween turns
            {
                float d = (Axis(to, i) - Axis(from, i)) % 360;
                if (d > 180) d -= 360; else if (d < -180) d += 360;
                to = SetAxis(to, i, Axis(from, i) + d);
            }
    }

    static float Axis(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
    static Vector3 SetAxis(Vector3 v, int i, float f) { if (i == 0) v.x = f; else if (i == 1) v.y = f; else v.z = f; return v; }

    static float Ease(EaseType e, float t)
    {
        switch (e)
        {
            case EaseType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
            case EaseType.easeInCirc: return 1 - (float)Math.Sqrt(1 - t * t);
            case EaseType.easeOutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
            default: return t;
        }
    }

    void Apply(float t)
    {
        float k = Ease(ease, t);
        switch (kind)
        {
            case Kind.Move: transform.position = Vector3.LerpUnclamped(from, to, k); break;
            case Kind.Rotate:
            case Kind.RotateAdd: transform.eulerAngles = Vector3.LerpUnclamped(from, to, k); break;
            case Kind.Scale: transform.localScale = Vector3.LerpUnclamped(from, to, k); break;
            case Kind.Punch: transform.localScale = from + to * ((float)Math.Sin(t * Math.PI * 3) * (1 - t)); break;
        }
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed + 1e-5f < delay) return;
        if (!running) Begin();
        float t = time <= 0 ? 1 : Math.Min(1, (elapsed - delay) / time);
        Apply(t);
        if (t + 1e-5f < 1) return;
        if (kind == Kind.Punch) transform.localScale = from;
        Destroy(this);
        enabled = false;
        if (args.ContainsKey("oncomplete"))
        {
            GameObject target = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
            if (args.ContainsKey("oncompleteparams")) target.SendMessage((string)args["oncomplete"], args["oncompleteparams"]);
            else target.SendMessage((string)args["oncomplete"]);
        }
    }

    /// <summary>Stops the tweens on an object (iTweenEvent.Stop).</summary>
    internal static void Stop(GameObject target)
    {
        foreach (iTween t in target.GetComponents<iTween>())
        {
            if (t.kind == Kind.Punch && t.running) t.transform.localScale = t.from;
            Destroy(t);
            t.enabled = false;
        }
    }
}
