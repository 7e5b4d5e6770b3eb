// Stand-in for the app framework's AnimSystem: position, scale and alpha tweens run on the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public delegate void AnimCallBack(params object[] arg);

public enum InterpType
{
    Default,
    OutQuad,
    OutCubic,
    OutBack,
    InOutBack,
}

public enum RepeatType
{
    Once,
}

/// <summary>
/// Each tween waits its delay, then moves from its start value (the current one when none is given)
/// to its end value over its time, sets the end value and calls its callback.
/// </summary>
public static class AnimSystem
{
    enum Kind
    {
        Move,
        UguiMove,
        Scale,
        UguiAlpha,
        AlphaTo,
    }

    class Anim
    {
        public GameObject go;
        public Kind kind;
        public Vector3? from;
        public Vector3 to;
        public float delay, time, elapsed;
        public InterpType interp;
        public bool ignoreTimeScale, flag, started;
        public AnimCallBack callBack;
        public object[] parameter;
    }

    static List<Anim> s_anims = new List<Anim>();

    public static void UguiAlpha(this GameObject go, float? from, float to, float time = 0.5f, float delay = 0, InterpType interp = InterpType.Default, bool isChild = true, bool ignoreTimeScale = false, RepeatType repeatType = RepeatType.Once, int repeatCount = -1, AnimCallBack callBack = null, object[] parameter = null)
    {
        Add(go, Kind.UguiAlpha, Alpha(from), new Vector3(to, 0, 0), delay, time, interp, ignoreTimeScale, isChild, callBack, parameter);
    }

    public static void AlphaTo(this GameObject go, float? from, float to, float time = 0.5f, float delay = 0)
    {
        Add(go, Kind.AlphaTo, Alpha(from), new Vector3(to, 0, 0), delay, time, InterpType.Default, false, true, null, null);
    }

    public static void Move(this GameObject go, Vector3? from, Vector3 to, float delay = 0, float time = 0.5f, bool isLocal = true, InterpType interp = InterpType.Default, bool ignoreTimeScale = false, RepeatType repeatType = RepeatType.Once, int repeatCount = -1, object[] parameter = null, AnimCallBack callBack = null)
    {
        Add(go, Kind.Move, from, to, delay, time, interp, ignoreTimeScale, isLocal, callBack, parameter);
    }

    public static void UguiMove(this GameObject go, Vector3? from, Vector3 to, float time = 0.5f, float delay = 0, InterpType interp = InterpType.Default, bool ignoreTimeScale = false, RepeatType repeatType = RepeatType.Once, int repeatCount = -1, AnimCallBack callBack = null, object[] parameter = null)
    {
        Add(go, Kind.UguiMove, from, to, delay, time, interp, ignoreTimeScale, false, callBack, parameter);
    }

    public static void Scale(this GameObject go, Vector3? from, Vector3 to, float time = 0.5f, InterpType interp = InterpType.Default, bool ignoreTimeScale = false, RepeatType repeatType = RepeatType.Once, int repeatCount = -1, float delay = 0, AnimCallBack callBack = null, object[] parameter = null)
    {
        Add(go, Kind.Scale, from, to, delay, time, interp, ignoreTimeScale, false, callBack, parameter);
    }

    /// <summary>
    /// Ends every tween on go where it stands; with isCallBack their callbacks still run.
    /// </summary>
    public static void StopAnim(this GameObject go, bool isCallBack = false)
    {
        foreach (Anim a in s_anims.ToArray())
        {
            if (ReferenceEquals(a.go, go) && s_anims.Remove(a) && isCallBack && a.callBack != null)
            {
                a.callBack(a.parameter);
            }
        }
    }

    static Vector3? Alpha(float? a)
    {
        return a.HasValue ? new Vector3(a.Value, 0, 0) : (Vector3?)null;
    }

    static void Add(GameObject go, Kind kind, Vector3? from, Vector3 to, float delay, float time, InterpType interp, bool ignoreTimeScale, bool flag, AnimCallBack callBack, object[] parameter)
    {
        s_anims.Add(new Anim
        {
            go = go, kind = kind, from = from, to = to, delay = delay, time = time, interp = interp,
            ignoreTimeScale = ignoreTimeScale, flag = flag, callBack = callBack, parameter = parameter,
        });
    }

    internal static void Update()
    {
        foreach (Anim a in s_anims.ToArray())
        {
            if (!s_anims.Contains(a))
            {
                continue;
            }
            if (a.go == null)
            {
                s_anims.Remove(a);
                continue;
            }
            a.elapsed += a.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            if (a.elapsed < a.delay)
            {
                continue;
            }
            if (!a.started)
            {
                a.started = true;
                if (!a.from.HasValue)
                {
                    a.from = Get(a);
                }
            }
            float t = a.time <= 0 ? 1f : Mathf.Clamp01((a.elapsed - a.delay) / a.time);
            Set(a, Vector3.LerpUnclamped(a.from.Value, a.to, Ease(a.interp, t)));
            if (t >= 1f)
            {
                s_anims.Remove(a);
                if (a.callBack != null)
                {
                    a.callBack(a.parameter);
                }
            }
        }
    }

    static Vector3 Get(Anim a)
    {
        Transform tr = a.go.transform;
        switch (a.kind)
        {
            case Kind.Move:
                return a.flag ? tr.localPosition : tr.position;
            case Kind.UguiMove:
                return ((RectTransform)tr).anchoredPosition;
            case Kind.Scale:
                return tr.localScale;
            default:
                Graphic g = a.go.GetComponentInChildren<Graphic>();
                TextMesh m = a.go.GetComponentInChildren<TextMesh>();
                return new Vector3(g != null ? g.color.a : m != null ? m.color.a : 1f, 0, 0);
        }
    }

    static void Set(Anim a, Vector3 v)
    {
        Transform tr = a.go.transform;
        switch (a.kind)
        {
            case Kind.Move:
                if (a.flag)
                {
                    tr.localPosition = v;
                }
                else
                {
                    tr.position = v;
                }
                break;
            case Kind.UguiMove:
                ((RectTransform)tr).anchoredPosition = v;
                break;
            case Kind.Scale:
                tr.localScale = v;
                break;
            default:
                // UguiAlpha fades UI graphics (the children's too when flag is set); AlphaTo also
                // fades text meshes, over the whole object.
                foreach (Graphic g in a.flag ? a.go.GetComponentsInChildren<Graphic>(true) : a.go.GetComponents<Graphic>())
                {
                    g.color = new Color(g.color.r, g.color.g, g.color.b, v.x);
                }
                if (a.kind == Kind.AlphaTo)
                {
                    foreach (TextMesh m in a.go.GetComponentsInChildren<TextMesh>(true))
                    {
                        m.color = new Color(m.color.r, m.color.g, m.color.b, v.x);
                    }
                }
                break;
        }
    }

    const float c1 = 1.70158f;

    static float Ease(InterpType type, float t)
    {
        switch (type)
        {
            case InterpType.OutQuad:
                return 1 - (1 - t) * (1 - t);
            case InterpType.OutCubic:
                return 1 - (1 - t) * (1 - t) * (1 - t);
            case InterpType.OutBack:
                return 1 + (c1 + 1) * (t - 1) * (t - 1) * (t - 1) + c1 * (t - 1) * (t - 1);
            case InterpType.InOutBack:
                float c2 = c1 * 1.525f;
                return t < 0.5f
                    ? (2 * t) * (2 * t) * ((c2 + 1) * 2 * t - c2) / 2
                    : ((2 * t - 2) * (2 * t - 2) * ((c2 + 1) * (2 * t - 2) + c2) + 2) / 2;
            default:
                return t;
        }
    }
}
