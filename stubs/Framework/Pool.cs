// Stand-in for the app framework's resources: ResourceManager, the GameObject pool (GameObjectManager), AudioManager.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class ResourceManager
{
    public static T Load<T>(string name) where T : UnityEngine.Object
    {
        return Resources.Load<T>(name);
    }
}

public class LoadState
{
    public float progress;
    public bool isDone;
}

/// <summary>
/// Objects by prefab name: a made object is named after its prefab and carries the component
/// Resources/prefabs.txt names for it (`prefab&lt;TAB&gt;ComponentClass[&lt;TAB&gt;UIType]`). Returned
/// objects wait, parked under an inactive pool root, to be handed out again. Resources/layout.txt
/// (`prefab&lt;TAB&gt;child[&lt;TAB&gt;x,y,z]`) gives the children a UI prefab holds from the start.
/// </summary>
public static class GameObjectManager
{
    static Dictionary<string, Type> s_components;
    static Dictionary<string, UIType> s_types = new Dictionary<string, UIType>();
    static Dictionary<string, List<string[]>> s_layout = new Dictionary<string, List<string[]>>();
    static Dictionary<string, List<GameObject>> s_pool = new Dictionary<string, List<GameObject>>();
    static Dictionary<GameObject, string> s_prefabOf = new Dictionary<GameObject, string>(ReferenceEqualityComparer.Instance);
    static List<KeyValuePair<int, KeyValuePair<string, Action<GameObject>>>> s_async = new List<KeyValuePair<int, KeyValuePair<string, Action<GameObject>>>>();
    static GameObject s_root;

    /// <summary>
    /// Reads prefabs.txt and layout.txt once.
    /// </summary>
    static void Load()
    {
        if (s_components == null)
        {
            s_components = new Dictionary<string, Type>();
            foreach (string[] p in Lines("prefabs.txt"))
            {
                if (p.Length >= 2 && p[1].Trim() != "")
                {
                    s_components[p[0]] = FindType(p[1].Trim());
                }
                if (p.Length >= 3)
                {
                    s_types[p[0]] = (UIType)Enum.Parse(typeof(UIType), p[2].Trim());
                }
            }
            foreach (string[] p in Lines("layout.txt"))
            {
                if (!s_layout.ContainsKey(p[0]))
                {
                    s_layout[p[0]] = new List<string[]>();
                }
                s_layout[p[0]].Add(p);
            }
        }
    }

    /// <summary>
    /// The component class prefabs.txt gives the name, or null.
    /// </summary>
    internal static Type ComponentOf(string prefab)
    {
        Load();
        Type t;
        return s_components.TryGetValue(prefab, out t) ? t : null;
    }

    /// <summary>
    /// The window layer prefabs.txt gives the name; Normal when it gives none.
    /// </summary>
    internal static UIType TypeOf(string prefab)
    {
        Load();
        UIType t;
        return s_types.TryGetValue(prefab, out t) ? t : UIType.Normal;
    }

    /// <summary>
    /// The layout.txt lines (prefab, child[, x,y,z]) of the prefab's children.
    /// </summary>
    internal static List<string[]> LayoutOf(string prefab)
    {
        Load();
        List<string[]> l;
        return s_layout.TryGetValue(prefab, out l) ? l : new List<string[]>();
    }

    static List<string[]> Lines(string file)
    {
        string path = Path.Combine(Resources.RootPath, file);
        List<string[]> lines = new List<string[]>();
        foreach (string raw in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
        {
            if (raw.Trim() != "")
            {
                lines.Add(raw.TrimEnd('\r').Split('\t'));
            }
        }
        return lines;
    }

    internal static Type FindType(string name)
    {
        foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
        {
            foreach (Type t in a.GetTypes())
            {
                if (t.Name == name && !t.IsAbstract && typeof(Component).IsAssignableFrom(t))
                {
                    return t;
                }
            }
        }
        Debug.LogError("No class " + name);
        return null;
    }

    public static GameObject CreateGameObjectByPool(string name, GameObject parent = null, bool isSetActive = true)
    {
        GameObject go = null;
        List<GameObject> idle;
        if (s_pool.TryGetValue(name, out idle))
        {
            idle.RemoveAll(o => o == null);
            if (idle.Count > 0)
            {
                go = idle[idle.Count - 1];
                idle.RemoveAt(idle.Count - 1);
            }
        }
        if (go == null)
        {
            go = new GameObject(name);
            go.SetActive(false);
            Type t = ComponentOf(name);
            if (t != null)
            {
                go.AddComponent(t);
            }
            s_prefabOf[go] = name;
        }
        go.transform.SetParent(parent != null ? parent.transform : null, false);
        go.SetActive(isSetActive);
        return go;
    }

    /// <summary>
    /// Answers with the object on a later frame.
    /// </summary>
    public static void CreateGameObjectByPoolAsync(string name, Action<GameObject> callBack)
    {
        s_async.Add(new KeyValuePair<int, KeyValuePair<string, Action<GameObject>>>(EngineLoop.FrameCount, new KeyValuePair<string, Action<GameObject>>(name, callBack)));
    }

    /// <summary>
    /// Back to the pool; with isSetActive the object is also deactivated.
    /// </summary>
    public static void DestroyGameObjectByPool(GameObject go, bool isSetActive = true)
    {
        if (go == null)
        {
            return;
        }
        string name;
        if (!s_prefabOf.TryGetValue(go, out name))
        {
            name = go.name;
            s_prefabOf[go] = name;
        }
        if (!s_pool.ContainsKey(name))
        {
            s_pool[name] = new List<GameObject>();
        }
        if (isSetActive)
        {
            go.SetActive(false);
        }
        if (s_root == null)
        {
            s_root = new GameObject("GameObjectPool");
            s_root.SetActive(false);
        }
        go.transform.SetParent(s_root.transform, false);
        if (!s_pool[name].Contains(go))
        {
            s_pool[name].Add(go);
        }
    }

    public static void DestroyGameObjectByPool(GameObject go, float delay)
    {
        Timer.DelayCallBack(delay, o => DestroyGameObjectByPool(go));
    }

    /// <summary>
    /// Destroys the idle objects of one prefab.
    /// </summary>
    public static void CleanPoolByName(string name)
    {
        List<GameObject> idle;
        if (s_pool.TryGetValue(name, out idle))
        {
            foreach (GameObject go in idle)
            {
                s_prefabOf.Remove(go);
                UnityEngine.Object.Destroy(go);
            }
            idle.Clear();
        }
    }

    internal static void Update()
    {
        foreach (var r in s_async.ToArray())
        {
            if (r.Key < EngineLoop.FrameCount)
            {
                s_async.Remove(r);
                r.Value.Value(CreateGameObjectByPool(r.Value.Key));
            }
        }
    }
}

/// <summary>
/// No sound device: keeps what music plays, and at what volume; logs each sound.
/// </summary>
public static class AudioManager
{
    public static float s_MusicVolume = 1f;
    public static float s_SoundVolume = 1f;
    public static string s_Music;

    public static void PlayMusic2D(string name, bool isLoop)
    {
        s_Music = name;
        Debug.Log("[Audio] music " + name);
    }

    public static void PlaySound2D(string name, float volume = 1f, bool isLoop = false)
    {
        Debug.Log("[Audio] sound " + name);
    }

    public static void StopSound2D(string name)
    {
    }
}
