// Stand-in for the app framework's Timer: interval and delay callbacks run from the frame loop.
using System.Collections.Generic;
using UnityEngine;

public delegate void TimerCallBack(params object[] objs);

public class TimerEvent
{
    public string m_timerName;
    public float m_spaceTime;
    public bool m_isIgnoreTimeScale;
    public int m_callBackCount;
    public TimerCallBack m_callBack;
    public object[] m_objs;
    internal float m_elapsed;
    internal bool m_dead;
    internal int m_frame = EngineLoop.FrameCount;
}

/// <summary>
/// A timer fires every spaceTime seconds (scaled or real time), callBackCount times (-1 = endless).
/// </summary>
public static class Timer
{
    static List<TimerEvent> s_timers = new List<TimerEvent>();

    public static TimerEvent AddTimer(float spaceTime, bool isIgnoreTimeScale, int callBackCount, string timerName, TimerCallBack callBack, params object[] objs)
    {
        TimerEvent e = new TimerEvent
        {
            m_timerName = timerName, m_spaceTime = spaceTime, m_isIgnoreTimeScale = isIgnoreTimeScale,
            m_callBackCount = callBackCount, m_callBack = callBack, m_objs = objs,
        };
        s_timers.Add(e);
        return e;
    }

    public static TimerEvent DelayCallBack(float delayTime, TimerCallBack callBack, params object[] objs)
    {
        return AddTimer(delayTime, false, 1, null, callBack, objs);
    }

    public static void DestroyTimer(TimerEvent timer)
    {
        if (timer != null)
        {
            timer.m_dead = true;
            s_timers.Remove(timer);
        }
    }

    public static void DestroyTimer(string timerName)
    {
        foreach (TimerEvent e in s_timers.ToArray())
        {
            if (e.m_timerName == timerName)
            {
                DestroyTimer(e);
            }
        }
    }

    /// <summary>
    /// One frame: each live timer made before this frame advances and fires once per whole
    /// interval passed.
    /// </summary>
    internal static void Update()
    {
        foreach (TimerEvent e in s_timers.ToArray())
        {
            if (e.m_frame == EngineLoop.FrameCount)
            {
                continue;
            }
            e.m_elapsed += e.m_isIgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            while (!e.m_dead && e.m_elapsed >= e.m_spaceTime)
            {
                e.m_elapsed -= e.m_spaceTime;
                if (e.m_callBackCount > 0 && --e.m_callBackCount == 0)
                {
                    DestroyTimer(e);
                }
                e.m_callBack(e.m_objs);
                if (e.m_spaceTime <= 0)
                {
                    break;
                }
            }
        }
    }
}
