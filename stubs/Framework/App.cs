// Stand-in for the app framework's application layer: ApplicationManager and the application states.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum ProjectMode
{
    Develop,
    Release,
}

/// <summary>
/// The start object's behaviour: on Awake it enters the first state (named by class); each frame
/// it drives the framework's timers, tweens and pool answers.
/// </summary>
public class ApplicationManager : MonoBehaviour
{
    public static ApplicationManager Instance;
    public static ProjectMode AppMode = ProjectMode.Release;
    public bool isAutoLan = true;
    public SystemLanguage Lan = SystemLanguage.English;
    public string UMAppKey = "";
    public string ChannelName = "";
    public string m_Status = "LoginStatus";

    void Awake()
    {
        Instance = this;
        ApplicationStatusManager.EnterStatus(m_Status);
    }

    void Update()
    {
        Timer.Update();
        AnimSystem.Update();
        GameObjectManager.Update();
    }
}

/// <summary>
/// An application state. Windows it opens with OpenUI are closed when it exits.
/// </summary>
public abstract class IApplicationStatus
{
    List<UIWindowBase> m_windows = new List<UIWindowBase>();

    public virtual void OnEnterStatus()
    {
    }

    public virtual void OnExitStatus()
    {
    }

    public T OpenUI<T>() where T : UIWindowBase
    {
        T window = UIManager.OpenUIWindow<T>();
        m_windows.Add(window);
        return window;
    }

    public void CloseUI<T>() where T : UIWindowBase
    {
        T window = UIManager.GetUI<T>();
        m_windows.Remove(window);
        UIManager.CloseUIWindow(window);
    }

    internal void Exit()
    {
        foreach (UIWindowBase w in m_windows.ToArray())
        {
            UIManager.CloseUIWindow(w);
        }
        m_windows.Clear();
        OnExitStatus();
    }
}

/// <summary>
/// One instance per state class; entering a state exits the current one first (the same state
/// too, so re-entering restarts it).
/// </summary>
public static class ApplicationStatusManager
{
    static Dictionary<Type, IApplicationStatus> s_status = new Dictionary<Type, IApplicationStatus>();
    static IApplicationStatus s_current;

    public static T GetStatus<T>() where T : IApplicationStatus
    {
        return (T)GetStatus(typeof(T));
    }

    static IApplicationStatus GetStatus(Type type)
    {
        IApplicationStatus s;
        if (!s_status.TryGetValue(type, out s))
        {
            s = (IApplicationStatus)Activator.CreateInstance(type);
            s_status[type] = s;
        }
        return s;
    }

    public static void EnterStatus<T>() where T : IApplicationStatus
    {
        EnterStatus(typeof(T));
    }

    internal static void EnterStatus(string typeName)
    {
        foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type t = a.GetType(typeName);
            if (t != null && typeof(IApplicationStatus).IsAssignableFrom(t))
            {
                EnterStatus(t);
                return;
            }
        }
        throw new ArgumentException("No status " + typeName);
    }

    static void EnterStatus(Type type)
    {
        if (s_current != null)
        {
            s_current.Exit();
        }
        s_current = GetStatus(type);
        s_current.OnEnterStatus();
    }
}
