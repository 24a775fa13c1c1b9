// Stand-in for the LeanTween tweening library (global namespace): LeanTween starts tweens on scale,
// position, anchored position or a plain value, LTDescr configures them (from, ease, delay,
// ping-pong loops, time scale, completion), and LeanTween.Update advances every tween once per
// frame (the host calls it after LateUpdate).
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    linear,
    easeOutCubic,
    easeInOutCubic,
}

/// <summary>One running tween and its settings. Every setter returns the descriptor for chaining.</summary>
public class LTDescr
{
    internal enum Kind
    {
        Scale,
        Move,
        MoveX,
        MoveY,
        Value,
    }

    /// <summary>Seconds to wait before the tween starts.</summary>
    public float delay;

    /// <summary>Seconds one pass from the start value to the end value takes.</summary>
    public float time;

    internal readonly Kind kind;
    internal readonly GameObject target;
    internal Vector3 from;
    internal Vector3 to;
    internal bool hasFrom;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal bool pingPong;
    // Number of there-and-back loops; negative means forever.
    internal int loops;
    internal bool ignoreTimeScale;
    internal Action onComplete;
    internal Action<float> onUpdateValue;

    internal bool started;
    internal bool done;
    private float m_Waited;
    private float m_Elapsed;

    internal LTDescr(Kind kind, GameObject target, Vector3 to, float time)
    {
        this.kind = kind;
        this.target = target;
        this.to = to;
        this.time = time;
    }

    public LTDescr setFrom(Vector3 from)
    {
        this.from = from;
        hasFrom = true;
        return this;
    }

    /// <summary>Start value of a one-value tween (moveX, moveY, value).</summary>
    public LTDescr setFrom(float from)
    {
        return setFrom(new Vector3(from, from, from));
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    /// <summary>Goes to the end value and back, forever.</summary>
    public LTDescr setLoopPingPong()
    {
        return setLoopPingPong(-1);
    }

    /// <summary>Goes to the end value and back again, loops times (0 or less: forever).</summary>
    public LTDescr setLoopPingPong(int loops)
    {
        pingPong = true;
        this.loops = loops > 0 ? loops : -1;
        return this;
    }

    /// <summary>True: the tween runs on unscaled time, so it moves while Time.timeScale is 0.</summary>
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime)
    {
        ignoreTimeScale = useUnScaledTime;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    /// <summary>Advances by this frame's time; true when the tween is over and can be dropped.</summary>
    internal bool Step()
    {
        if (done)
        {
            return true;
        }
        if (target == null)
        {
            // The object was destroyed: the tween goes with it, without completing.
            done = true;
            return true;
        }

        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!started)
        {
            m_Waited += dt;
            if (m_Waited < delay)
            {
                return false;
            }
            // Time left over after the delay runs the tween.
            dt = m_Waited - delay;
            started = true;
            if (!hasFrom)
            {
                from = ReadCurrent();
            }
        }

        m_Elapsed += dt;

        int legs = pingPong ? (loops < 0 ? -1 : loops * 2) : 1;
        if (time <= 0f)
        {
            if (legs < 0)
            {
                // A zero-length endless loop has nowhere to go: hold the start.
                Apply(from);
                return false;
            }
            Finish();
            return true;
        }
        if (legs > 0 && m_Elapsed >= legs * time)
        {
            Finish();
            return true;
        }
        if (legs < 0 && m_Elapsed >= 2f * time)
        {
            // Endless ping-pong: keep the clock within one there-and-back.
            m_Elapsed %= 2f * time;
        }

        int leg = (int)(m_Elapsed / time);
        float within = (m_Elapsed - leg * time) / time;
        float ratio = (leg % 2 == 0) ? within : 1f - within;
        Apply(Lerp(from, to, Ease(ease, ratio)));
        return false;
    }

    private void Finish()
    {
        done = true;
        // Ping-pong ends back where it started; a plain tween ends on its target.
        Apply(pingPong ? from : to);
        if (onComplete != null)
        {
            onComplete();
        }
    }

    private static Vector3 Lerp(Vector3 a, Vector3 b, float t)
    {
        // Unclamped, so an ease could overshoot if it wanted to.
        return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
    }

    internal static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeOutCubic:
            {
                float u = 1f - t;
                return 1f - u * u * u;
            }
            case LeanTweenType.easeInOutCubic:
            {
                if (t < 0.5f)
                {
                    return 4f * t * t * t;
                }
                float u = -2f * t + 2f;
                return 1f - u * u * u / 2f;
            }
            default:
                return t;
        }
    }

    private Vector3 ReadCurrent()
    {
        Transform t = target.transform;
        switch (kind)
        {
            case Kind.Scale:
                return t.localScale;
            case Kind.Move:
                return t.position;
            case Kind.MoveX:
            {
                float x = ((RectTransform)t).anchoredPosition.x;
                return new Vector3(x, x, x);
            }
            case Kind.MoveY:
            {
                float y = ((RectTransform)t).anchoredPosition.y;
                return new Vector3(y, y, y);
            }
            default:
                return from;
        }
    }

    private void Apply(Vector3 v)
    {
        Transform t = target.transform;
        switch (kind)
        {
            case Kind.Scale:
                t.localScale = v;
                break;
            case Kind.Move:
                t.position = v;
                break;
            case Kind.MoveX:
            {
                RectTransform rt = (RectTransform)t;
                Vector2 p = rt.anchoredPosition;
                rt.anchoredPosition = new Vector2(v.x, p.y);
                break;
            }
            case Kind.MoveY:
            {
                RectTransform rt = (RectTransform)t;
                Vector2 p = rt.anchoredPosition;
                rt.anchoredPosition = new Vector2(p.x, v.x);
                break;
            }
            case Kind.Value:
                if (onUpdateValue != null)
                {
                    onUpdateValue(v.x);
                }
                break;
        }
    }
}

public static class LeanTween
{
    private static readonly List<LTDescr> s_Tweens = new List<LTDescr>();

    private static LTDescr Add(LTDescr d)
    {
        s_Tweens.Add(d);
        return d;
    }

    /// <summary>Tweens the object's localScale to the given scale.</summary>
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Scale, gameObject, to, time));
    }

    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Scale, rectTrans.gameObject, to, time));
    }

    /// <summary>Tweens the object's world position to the given position.</summary>
    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Move, gameObject, to, time));
    }

    /// <summary>Tweens anchoredPosition.x.</summary>
    public static LTDescr moveX(RectTransform rectTrans, float to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.MoveX, rectTrans.gameObject, new Vector3(to, to, to), time));
    }

    /// <summary>Tweens anchoredPosition.y.</summary>
    public static LTDescr moveY(RectTransform rectTrans, float to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.MoveY, rectTrans.gameObject, new Vector3(to, to, to), time));
    }

    /// <summary>Tweens a plain number from one value to another, handing each step to the callback.</summary>
    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        LTDescr d = new LTDescr(LTDescr.Kind.Value, gameObject, new Vector3(to, to, to), time);
        d.onUpdateValue = callOnUpdate;
        d.setFrom(from);
        return Add(d);
    }

    /// <summary>Stops every tween on the object, where it is, without completing it.</summary>
    public static void cancel(GameObject gameObject)
    {
        for (int i = s_Tweens.Count - 1; i >= 0; i--)
        {
            LTDescr d = s_Tweens[i];
            if ((object)d.target == (object)gameObject)
            {
                d.done = true;
                s_Tweens.RemoveAt(i);
            }
        }
    }

    public static void cancel(RectTransform rectTrans)
    {
        cancel(rectTrans.gameObject);
    }

    /// <summary>Advances every tween by this frame's time (scaled, or unscaled where asked).</summary>
    internal static void Update()
    {
        // A snapshot: callbacks may start or cancel tweens. Tweens started by a callback begin
        // next frame.
        LTDescr[] tweens = s_Tweens.ToArray();
        for (int i = 0; i < tweens.Length; i++)
        {
            LTDescr d = tweens[i];
            if (d.Step())
            {
                s_Tweens.Remove(d);
            }
        }
    }

    internal static void ResetAll()
    {
        s_Tweens.Clear();
    }
}
