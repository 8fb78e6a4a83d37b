// Stand-in for the iTween plug-in: each tween is a component on its target that runs over frames of
// game time (delay, time, ease) on the position, the scale, the alpha of the renderers' colour, or a
// value handed to "onupdate", then calls "oncomplete" on "oncompletetarget". Shakes and punches
// return to where they began.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Only four ease types exist here, where iTween has many more.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutExpo, easeInOutExpo, easeOutCirc }

    private enum Kind { Move, Scale, Fade, Value, Shake, Punch }

    private Kind kind;
    private Hashtable args;
    private float delay, duration, elapsed;
    private EaseType ease;
    private bool begun, stopped, local;
    private Vector3 from, to;
    private float fromValue, toValue;
    private Renderer[] renderers;
    private float[] startAlpha;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        // A trailing key with no value is dropped here, while iTween logs an error for an odd
        // count and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, Kind.Fade, args); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }
    public static void PunchScale(GameObject target, Hashtable args) { Launch(target, Kind.Punch, args); }

    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Kind.Shake, Hash("amount", amount, "time", time));
    }

    /// <summary>Ends every tween on the object where it stands.</summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.stopped = true;
            Destroy(tween);
        }
    }

    private static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.delay = Float("delay", args, 0f);
        tween.duration = Float("time", args, 1f);
        // The ease type has to be the enum, while iTween also accepts its name as a string, which
        // this cast throws on.
        tween.ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
    }

    private static float Float(string key, Hashtable args, float fallback)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    /// <summary>"name" as a Vector3, else its x, y and z given one by one over <paramref name="start"/>.</summary>
    private Vector3 Target(string name, Vector3 start)
    {
        if (args.ContainsKey(name)) return (Vector3)args[name];
        return new Vector3(Float("x", args, start.x), Float("y", args, start.y), Float("z", args, start.z));
    }

    private void Update()
    {
        if (stopped) return;
        float dt = Time.deltaTime;
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f) return;
            dt = -delay;
        }
        if (!begun) Begin();
        elapsed += dt;
        float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
        Apply(t);
        if (t < 1f) return;
        stopped = true;
        Destroy(this);
        if (!args.ContainsKey("oncomplete")) return;
        GameObject target = args["oncompletetarget"] as GameObject ?? gameObject;
        Engine.SendMessage(target, (string)args["oncomplete"], args["oncompleteparams"], args.ContainsKey("oncompleteparams"));
    }

    /// <summary>Start values are read when the tween begins, after its delay.</summary>
    private void Begin()
    {
        begun = true;
        local = args.ContainsKey("islocal") && (bool)args["islocal"];
        switch (kind)
        {
            case Kind.Move:
                from = local ? transform.localPosition : transform.position;
                to = Target("position", from);
                break;
            case Kind.Scale:
                from = transform.localScale;
                to = Target("scale", from);
                break;
            case Kind.Fade:
                renderers = Array.FindAll(GetComponentsInChildren<Renderer>(), r => r.sharedMaterial != null);
                startAlpha = Array.ConvertAll(renderers, r => r.material.color.a);
                toValue = Float("alpha", args, 0f);
                break;
            case Kind.Value:
                fromValue = Float("from", args, 0f);
                toValue = Float("to", args, 0f);
                break;
            case Kind.Shake:
                from = transform.position;
                to = (Vector3)args["amount"];
                break;
            case Kind.Punch:
                from = transform.localScale;
                to = Target("amount", Vector3.zero);
                break;
        }
    }

    private void Apply(float t)
    {
        float e = Ease(t);
        switch (kind)
        {
            case Kind.Move:
                if (local) transform.localPosition = from + (to - from) * e;
                else transform.position = from + (to - from) * e;
                break;
            case Kind.Scale:
                transform.localScale = from + (to - from) * e;
                break;
            case Kind.Fade:
                for (int i = 0; i < renderers.Length; i++)
                {
                    Color c = renderers[i].material.color;
                    c.a = startAlpha[i] + (toValue - startAlpha[i]) * e;
                    renderers[i].material.color = c;
                }
                break;
            case Kind.Value:
                GameObject target = args["onupdatetarget"] as GameObject ?? gameObject;
                if (args.ContainsKey("onupdate")) Engine.SendMessage(target, (string)args["onupdate"], fromValue + (toValue - fromValue) * e, true);
                break;
            case Kind.Shake:
                Vector3 r = Vector3.Scale(UnityEngine.Random.insideUnitSphere, to) * (1f - t);
                transform.position = t < 1f ? from + r : from;
                break;
            case Kind.Punch:
                transform.localScale = from + to * (Mathf.Sin(t * Mathf.PI * 4f) * (1f - t));
                break;
        }
    }

    private float Ease(float t)
    {
        switch (ease)
        {
            case EaseType.linear: return t;
            case EaseType.easeInOutExpo:
                if (t <= 0f || t >= 1f) return t;
                return t < 0.5f ? 0.5f * Mathf.Pow(2f, 20f * t - 10f) : 1f - 0.5f * Mathf.Pow(2f, -20f * t + 10f);
            case EaseType.easeOutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
            default: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
        }
    }
}
