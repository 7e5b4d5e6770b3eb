// Stand-in for the app framework's events: GlobalEvent (enum-keyed) and InputManager (UI input events).
using System;
using System.Collections.Generic;
using FrameWork.GuideSystem;

public delegate void EventHandle(params object[] args);

public delegate void InputEventHandle<T>(T inputEvent) where T : IInputEventBase;

public delegate void InputAllEventHandle(string eventName, IInputEventBase inputEvent);

/// <summary>
/// Handlers by enum value; a boxed enum equals only a value of its own enum type, so keys of
/// different enums never collide.
/// </summary>
public static class GlobalEvent
{
    static Dictionary<Enum, List<EventHandle>> s_events = new Dictionary<Enum, List<EventHandle>>();

    public static void AddEvent(Enum type, EventHandle handle)
    {
        List<EventHandle> list;
        if (!s_events.TryGetValue(type, out list))
        {
            list = new List<EventHandle>();
            s_events[type] = list;
        }
        list.Add(handle);
    }

    public static void RemoveEvent(Enum type, EventHandle handle)
    {
        List<EventHandle> list;
        if (s_events.TryGetValue(type, out list))
        {
            list.Remove(handle);
        }
    }

    /// <summary>
    /// Calls the handlers registered when the dispatch starts, skipping any removed meanwhile.
    /// </summary>
    public static void DispatchEvent(Enum type, params object[] args)
    {
        List<EventHandle> list;
        if (!s_events.TryGetValue(type, out list))
        {
            return;
        }
        foreach (EventHandle h in list.ToArray())
        {
            if (list.Contains(h))
            {
                h(args);
            }
        }
    }
}

public enum InputUIEventType
{
    PressDown,
    PressUp,
}

/// <summary>
/// A UI input event on child m_compName of the UI named m_name; EventKey is "UIName.compName".
/// </summary>
public abstract class IInputEventBase
{
    public string m_name;
    public string m_compName;
    public string m_pram;

    public string EventKey
    {
        get { return m_name + "." + m_compName; }
    }
}

public class InputUIOnClickEvent : IInputEventBase
{
}

public class InputUILongPressEvent : IInputEventBase
{
    public InputUIEventType m_LongPressType;
}

/// <summary>
/// Delivers UI input: every listener added for the event's type name sees it, then the target
/// handler gets it. While a guide step runs, a click reaches neither unless the guide lets it pass.
/// </summary>
public static class InputManager
{
    static Dictionary<string, List<InputAllEventHandle>> s_all = new Dictionary<string, List<InputAllEventHandle>>();

    public static void AddAllEventListener(string eventName, InputAllEventHandle handle)
    {
        List<InputAllEventHandle> list;
        if (!s_all.TryGetValue(eventName, out list))
        {
            list = new List<InputAllEventHandle>();
            s_all[eventName] = list;
        }
        list.Add(handle);
    }

    public static void RemoveAllEventListener(string eventName, InputAllEventHandle handle)
    {
        List<InputAllEventHandle> list;
        if (s_all.TryGetValue(eventName, out list))
        {
            list.Remove(handle);
        }
    }

    internal static void Dispatch<T>(T e, InputEventHandle<T> handle) where T : IInputEventBase
    {
        InputUIOnClickEvent click = e as InputUIOnClickEvent;
        if (click != null && GuideSystemBase.s_current != null && !GuideSystemBase.s_current.LetClickPass(click))
        {
            return;
        }
        string eventName = typeof(T).Name;
        List<InputAllEventHandle> list;
        if (s_all.TryGetValue(eventName, out list))
        {
            foreach (InputAllEventHandle h in list.ToArray())
            {
                if (list.Contains(h))
                {
                    h(eventName, e);
                }
            }
        }
        handle(e);
    }
}
