// Stand-in for the app framework's tools: UGUITool, SystemInfoTool, VibrateTool, SDKManager and LogInterface.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class UGUITool
{
    /// <summary>
    /// Shows the named sprite on the image (the art is a blank placeholder carrying the name, so
    /// it has no size of its own for isNativeSize to take).
    /// </summary>
    public static void set_icon(this Image image, string name, bool isNativeSize = false)
    {
        image.sprite = ResourceManager.Load<Sprite>(name);
    }

    public static void set_SpriteRender(this GameObject go, string name)
    {
        SpriteRenderer r = go.GetComponent<SpriteRenderer>() ?? go.AddComponent<SpriteRenderer>();
        r.sprite = ResourceManager.Load<Sprite>(name);
    }
}

public static class SystemInfoTool
{
    public enum SystemInfoNames
    {
        version,
        deviceuniqueidentifier,
        bundleidentifier,
    }

    /// <summary>
    /// The device id is made once and kept in the "SystemInfo" record, as a device keeps its id.
    /// </summary>
    public static string GetSysInfo(SystemInfoNames name)
    {
        switch (name)
        {
            case SystemInfoNames.version:
                return Application.version;
            case SystemInfoNames.bundleidentifier:
                return Application.identifier;
            default:
                string id = RecordManager.GetStringRecord("SystemInfo", "deviceuniqueidentifier", "");
                if (id == "")
                {
                    id = Guid.NewGuid().ToString("N");
                    RecordManager.SaveRecord("SystemInfo", "deviceuniqueidentifier", id);
                }
                return id;
        }
    }
}

/// <summary>
/// Device stand-in: no vibrator here.
/// </summary>
public static class VibrateTool
{
    public static bool isonvibrate = true;

    public static void Play(long milliseconds)
    {
    }
}

public abstract class LogInterface
{
    public abstract void Init();

    public abstract void Log(string eventID, Dictionary<string, object> data);

    public abstract void Log(string eventID, Dictionary<string, string> data);
}

/// <summary>
/// Analytics front: Init makes each LogInterface class named in Resources/Config/SDKConfig.txt
/// (`LogInterface&lt;TAB&gt;ClassName` lines, or a bare class name a line) and inits it; Log hands
/// each event to all of them.
/// </summary>
public static class SDKManager
{
    static List<LogInterface> s_logs = new List<LogInterface>();

    public static void Init()
    {
        s_logs = new List<LogInterface>();
        string path = Path.Combine(Resources.RootPath, "Config", "SDKConfig.txt");
        foreach (string raw in File.ReadAllLines(path))
        {
            string[] p = raw.TrimEnd('\r').Split('\t');
            string cls = p.Length >= 2 ? (p[0] == "LogInterface" ? p[1] : null) : p[0];
            if (string.IsNullOrWhiteSpace(cls))
            {
                continue;
            }
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(cls.Trim());
                if (t != null && typeof(LogInterface).IsAssignableFrom(t))
                {
                    LogInterface log = (LogInterface)Activator.CreateInstance(t);
                    s_logs.Add(log);
                    log.Init();
                    break;
                }
            }
        }
    }

    public static void Log(string eventID, Dictionary<string, object> data)
    {
        foreach (LogInterface log in s_logs)
        {
            log.Log(eventID, data);
        }
    }
}
