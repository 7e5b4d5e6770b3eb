// Stand-in for the app framework's UI: UIManager, UIBase, UIWindowBase, the reusing scroll list and the joystick.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public delegate void UICallBack(UIWindowBase window, params object[] objs);

public delegate void UIAnimCallBack(UIWindowBase window, UICallBack callBack, params object[] objs);

/// <summary>
/// A UI object. Named children are found under it (not inside nested UIs) or, as a stand-in for the
/// layout, made on first use as direct children carrying the component the use needs (and the
/// non-UI component prefabs.txt names for that child, if any). Items it creates and its click and
/// long-press listeners are kept so the host can find and press them.
/// </summary>
public class UIBase : MonoBehaviour
{
    internal class Listener
    {
        public string name;
        public string parm;
        public InputEventHandle<InputUIOnClickEvent> click;
        public InputEventHandle<InputUILongPressEvent> press;
    }

    /// <summary>
    /// The window's class name or the item's prefab name; event keys are "UIName.childName".
    /// </summary>
    public string UIName;
    public int m_UIID = -1;
    internal List<UIBase> m_items = new List<UIBase>();
    internal List<Listener> m_listeners = new List<Listener>();
    internal List<string> m_touched = new List<string>();
    Dictionary<string, GameObject> m_objects = new Dictionary<string, GameObject>();

    /// <summary>
    /// Numbers one of several items of the same prefab; its events then carry "UIName_id".
    /// </summary>
    public void Init(int id)
    {
        m_UIID = id;
    }

    string EventName
    {
        get { return m_UIID < 0 ? UIName : UIName + "_" + m_UIID; }
    }

    public GameObject GetGameObject(string name)
    {
        GameObject go;
        if (!m_objects.TryGetValue(name, out go) || go == null)
        {
            go = FindChild(transform, name) ?? MakeChild(name);
            m_objects[name] = go;
            if (!m_touched.Contains(name))
            {
                m_touched.Add(name);
            }
        }
        return go;
    }

    GameObject MakeChild(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(transform, false);
        Type t = GameObjectManager.ComponentOf(name);
        if (t != null && !typeof(UIBase).IsAssignableFrom(t))
        {
            go.AddComponent(t);
        }
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// Makes the children that layout.txt gives this UI's prefab, at their positions, where it does
    /// not hold them yet.
    /// </summary>
    internal void Lay()
    {
        foreach (string[] c in GameObjectManager.LayoutOf(UIName))
        {
            if (FindChild(transform, c[1]) == null)
            {
                string[] v = (c.Length > 2 ? c[2] : "0,0,0").Split(',');
                MakeChild(c[1]).transform.localPosition = new Vector3(float.Parse(v[0], CultureInfo.InvariantCulture), float.Parse(v[1], CultureInfo.InvariantCulture), float.Parse(v[2], CultureInfo.InvariantCulture));
            }
        }
    }

    static GameObject FindChild(Transform t, string name)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            Transform c = t.GetChild(i);
            if (c.name == name)
            {
                return c.gameObject;
            }
            GameObject found = c.GetComponent<UIBase>() == null ? FindChild(c, name) : null;
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    T Get<T>(string name) where T : Component
    {
        GameObject go = GetGameObject(name);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    public Text GetText(string name)
    {
        return Get<Text>(name);
    }

    public Image GetImage(string name)
    {
        return Get<Image>(name);
    }

    public Button GetButton(string name)
    {
        return Get<Button>(name);
    }

    public Slider GetSlider(string name)
    {
        return Get<Slider>(name);
    }

    public ScrollRect GetScrollRect(string name)
    {
        return Get<ScrollRect>(name);
    }

    public TextMesh GetTextMesh(string name)
    {
        return Get<TextMesh>(name);
    }

    public RectTransform GetRectTransform(string name)
    {
        return (RectTransform)GetGameObject(name).transform;
    }

    public bool HaveObject(string name)
    {
        GameObject go;
        return (m_objects.TryGetValue(name, out go) && go != null) || FindChild(transform, name) != null;
    }

    public void SetText(string name, string text)
    {
        GetText(name).text = text;
    }

    public void SetMeshText(string name, string text)
    {
        GetTextMesh(name).text = text;
    }

    /// <summary>
    /// The input field's shown text.
    /// </summary>
    public void SetInputText(string name, string text)
    {
        GetText(name).text = text;
    }

    public void SetActive(string name, bool isActive)
    {
        GetGameObject(name).SetActive(isActive);
    }

    /// <summary>
    /// A disabled button takes no click.
    /// </summary>
    public void SetEnabeled(string name, bool enable)
    {
        GetButton(name).enabled = enable;
    }

    public void SetButtonInteractable(string name, bool interactable)
    {
        GetButton(name).interactable = interactable;
    }

    public void SetSlider(string name, float value)
    {
        GetSlider(name).value = value;
    }

    public void SetPosition(string name, float x, float y, float z, bool isLocal = false)
    {
        if (isLocal)
        {
            GetGameObject(name).transform.localPosition = new Vector3(x, y, z);
        }
        else
        {
            GetGameObject(name).transform.position = new Vector3(x, y, z);
        }
    }

    public void SetScale(string name, float x, float y, float z)
    {
        GetGameObject(name).transform.localScale = new Vector3(x, y, z);
    }

    public void SetAnchoredPostion(string name, float x, float y)
    {
        GetRectTransform(name).anchoredPosition = new Vector2(x, y);
    }

    public void SetSizeDelta(float width, float height)
    {
        ((RectTransform)transform).sizeDelta = new Vector2(width, height);
    }

    /// <summary>
    /// Raises go above the guide mask at that order until the guide step ends.
    /// </summary>
    public void SetGuideMode(GameObject go, int order)
    {
        FrameWork.GuideSystem.GuideSystemBase.s_raised[go] = order;
    }

    public void AddOnClickListener(string name, InputEventHandle<InputUIOnClickEvent> callback, string parm = null)
    {
        GetButton(name);
        AddListener(new Listener { name = name, parm = parm, click = callback });
    }

    public void AddLongPressListener(string name, InputEventHandle<InputUILongPressEvent> callback, string parm = null)
    {
        GetGameObject(name);
        AddListener(new Listener { name = name, parm = parm, press = callback });
    }

    /// <summary>
    /// The same handler with the same parameter on the same child is kept once.
    /// </summary>
    void AddListener(Listener l)
    {
        foreach (Listener o in m_listeners)
        {
            if (o.name == l.name && o.parm == l.parm && o.click == l.click && o.press == l.press)
            {
                return;
            }
        }
        m_listeners.Add(l);
    }

    public void RemoveAllListener()
    {
        m_listeners.Clear();
    }

    /// <summary>
    /// An item: the prefab's object (from the pool) under child prodName, with the component
    /// prefabs.txt gives it, else a plain UIBase.
    /// </summary>
    public UIBase CreateItem(string itemName, string prodName, bool isActive = true)
    {
        GameObject go = GameObjectManager.CreateGameObjectByPool(itemName, GetGameObject(prodName), isActive);
        UIBase ui = go.GetComponent<UIBase>() ?? go.AddComponent<UIBase>();
        ui.UIName = itemName;
        ui.m_UIID = -1;
        ui.m_listeners.Clear();
        ui.Lay();
        m_items.Add(ui);
        return ui;
    }

    public void DestroyItem(UIBase item, bool isSetActive = true)
    {
        m_items.Remove(item);
        GameObjectManager.DestroyGameObjectByPool(item.gameObject, isSetActive);
    }

    public void CleanItem(bool isSetActive = true)
    {
        foreach (UIBase item in m_items.ToArray())
        {
            DestroyItem(item, isSetActive);
        }
    }

    /// <summary>
    /// This UI or one of its items (depth first) with a usable listener of that kind on child
    /// name whose parameter matches (param null = any).
    /// </summary>
    internal UIBase FindListener(string name, string param, bool click)
    {
        foreach (Listener l in m_listeners)
        {
            if (l.name == name && (click ? l.click != null : l.press != null) && (param == null || l.parm == param) && Usable(name))
            {
                return this;
            }
        }
        foreach (UIBase item in m_items)
        {
            UIBase u = item != null ? item.FindListener(name, param, click) : null;
            if (u != null)
            {
                return u;
            }
        }
        return null;
    }

    /// <summary>
    /// Shown, and not a disabled button.
    /// </summary>
    bool Usable(string name)
    {
        GameObject go;
        if (!m_objects.TryGetValue(name, out go) || go == null || !go.activeInHierarchy)
        {
            return false;
        }
        Button b = go.GetComponent<Button>();
        return b == null || (b.enabled && b.interactable);
    }

    /// <summary>
    /// Sends the click, or the press down/up, to each listener of that kind on child name,
    /// through InputManager.
    /// </summary>
    internal void Deliver(string name, bool click, bool down)
    {
        foreach (Listener l in m_listeners.ToArray())
        {
            if (l.name != name || !m_listeners.Contains(l))
            {
                continue;
            }
            if (click && l.click != null)
            {
                InputManager.Dispatch(new InputUIOnClickEvent { m_name = EventName, m_compName = name, m_pram = l.parm }, l.click);
            }
            else if (!click && l.press != null)
            {
                InputUILongPressEvent e = new InputUILongPressEvent { m_name = EventName, m_compName = name, m_pram = l.parm };
                e.m_LongPressType = down ? InputUIEventType.PressDown : InputUIEventType.PressUp;
                InputManager.Dispatch(e, l.press);
            }
        }
    }

    internal UIBase FindOwner(string name)
    {
        if (HaveObject(name))
        {
            return this;
        }
        foreach (UIBase item in m_items)
        {
            UIBase u = item != null ? item.FindOwner(name) : null;
            if (u != null)
            {
                return u;
            }
        }
        return null;
    }

    internal void Describe(StringBuilder sb, string indent)
    {
        foreach (string n in m_touched)
        {
            GameObject go;
            if (!m_objects.TryGetValue(n, out go) || go == null)
            {
                continue;
            }
            sb.Append(indent).Append(n).Append(" active=").Append(go.activeInHierarchy);
            Text t = go.GetComponent<Text>();
            TextMesh m = go.GetComponent<TextMesh>();
            if (t != null || m != null)
            {
                string s = (t != null ? t.text : m.text) ?? "";
                sb.Append(" text=\"").Append(s.Replace("\r", "").Replace("\n", "\\n")).Append('"');
            }
            Slider sl = go.GetComponent<Slider>();
            if (sl != null)
            {
                sb.Append(" value=").Append(sl.value.ToString("0.###", CultureInfo.InvariantCulture));
            }
            sb.Append('\n');
        }
        List<string> clicks = new List<string>();
        List<string> presses = new List<string>();
        foreach (Listener l in m_listeners)
        {
            string c = l.name + "(" + l.parm + ")";
            if (l.click != null && Usable(l.name) && !clicks.Contains(c))
            {
                clicks.Add(c);
            }
            if (l.press != null && Usable(l.name) && !presses.Contains(l.name))
            {
                presses.Add(l.name);
            }
        }
        if (clicks.Count > 0)
        {
            sb.Append(indent).Append("click: ").Append(string.Join(" ", clicks)).Append('\n');
        }
        if (presses.Count > 0)
        {
            sb.Append(indent).Append("press: ").Append(string.Join(" ", presses)).Append('\n');
        }
        foreach (UIBase item in m_items)
        {
            if (item != null)
            {
                sb.Append(indent).Append("item ").Append(item.UIName).Append(":\n");
                item.Describe(sb, indent + "  ");
            }
        }
    }
}

public class UIWindowBase : UIBase
{
    public virtual void OnInit()
    {
    }

    public virtual void OnOpen()
    {
    }

    public virtual void OnClose()
    {
    }

    public virtual void OnRefresh()
    {
    }

    public virtual IEnumerator EnterAnim(UIAnimCallBack l_animComplete, UICallBack l_callBack, params object[] objs)
    {
        l_animComplete(this, l_callBack, objs);
        yield break;
    }

    public virtual IEnumerator ExitAnim(UIAnimCallBack l_animComplete, UICallBack l_callBack, params object[] objs)
    {
        l_animComplete(this, l_callBack, objs);
        yield break;
    }
}

/// <summary>
/// A window's layer: a window is above every window of an earlier layer, whenever either opened.
/// </summary>
public enum UIType
{
    Normal,
    PopUp,
    Top,
}

/// <summary>
/// Open windows under one UI root, each in the layer of its type; within a layer the most recently
/// opened or shown on top.
/// </summary>
public static class UIManager
{
    static List<UIWindowBase> s_windows = new List<UIWindowBase>();
    static GameObject s_root;
    static Camera s_camera;

    static GameObject Root
    {
        get
        {
            if (s_root == null)
            {
                s_root = new GameObject("UIRoot");
            }
            return s_root;
        }
    }

    public static Camera s_UIcamera
    {
        get
        {
            if (s_camera == null)
            {
                GameObject go = new GameObject("UICamera");
                go.transform.SetParent(Root.transform, false);
                // Back from the UI plane by the distance at which one UI unit is one screen pixel.
                go.transform.localPosition = new Vector3(0, 0, (float)(-960 / Math.Tan(Math.PI / 6)));
                s_camera = go.AddComponent<Camera>();
            }
            return s_camera;
        }
    }

    /// <summary>
    /// A new GameObject named after T with component T under the UI root: OnInit, OnOpen, then its
    /// enter animation.
    /// </summary>
    public static T OpenUIWindow<T>() where T : UIWindowBase
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.transform.SetParent(Root.transform, false);
        T window = go.AddComponent<T>();
        window.UIName = typeof(T).Name;
        window.Lay();
        go.SetActive(true);
        Place(window);
        window.OnInit();
        window.OnOpen();
        window.StartCoroutine(window.EnterAnim(AnimDone, null));
        return window;
    }

    /// <summary>
    /// On top of its layer: above every open window of the same or an earlier layer.
    /// </summary>
    static void Place(UIWindowBase window)
    {
        int i = s_windows.Count;
        while (i > 0 && GameObjectManager.TypeOf(s_windows[i - 1].UIName) > GameObjectManager.TypeOf(window.UIName))
        {
            i--;
        }
        s_windows.Insert(i, window);
    }

    static void AnimDone(UIWindowBase window, UICallBack callBack, params object[] objs)
    {
        if (callBack != null)
        {
            callBack(window, objs);
        }
    }

    /// <summary>
    /// Leaves the open list at once; after its exit animation: OnClose, hidden, destroyed.
    /// </summary>
    public static void CloseUIWindow(UIWindowBase window)
    {
        if (window == null || !s_windows.Remove(window))
        {
            return;
        }
        window.StartCoroutine(window.ExitAnim((w, callBack, objs) =>
        {
            w.OnClose();
            AnimDone(w, callBack, objs);
            w.gameObject.SetActive(false);
            UnityEngine.Object.Destroy(w.gameObject);
        }, null));
    }

    public static void CloseUIWindow<T>() where T : UIWindowBase
    {
        CloseUIWindow(GetUI<T>());
    }

    public static T GetUI<T>() where T : UIWindowBase
    {
        for (int i = s_windows.Count - 1; i >= 0; i--)
        {
            if (s_windows[i] is T)
            {
                return (T)s_windows[i];
            }
        }
        return null;
    }

    public static UIWindowBase GetUI(string name)
    {
        for (int i = s_windows.Count - 1; i >= 0; i--)
        {
            if (s_windows[i].UIName == name)
            {
                return s_windows[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Brings an open window to the top, shown, and refreshes it.
    /// </summary>
    public static void ShowUI(UIWindowBase window)
    {
        if (s_windows.Remove(window))
        {
            Place(window);
            window.gameObject.SetActive(true);
            window.OnRefresh();
        }
    }

    public static List<UIWindowBase> GetOpenWindows()
    {
        List<UIWindowBase> list = new List<UIWindowBase>(s_windows);
        list.Reverse();
        return list;
    }

    public static bool HostClick(string name, string param)
    {
        return HostInput(name, param, true, false);
    }

    public static bool HostPress(string name, bool down)
    {
        return HostInput(name, null, false, down);
    }

    static bool HostInput(string name, string param, bool click, bool down)
    {
        foreach (UIWindowBase w in GetOpenWindows())
        {
            UIBase target = w.FindListener(name, param, click);
            if (target != null)
            {
                target.Deliver(name, click, down);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sets the text of child name on the top window (or item) that has it; when none has it, on
    /// the top window, where it is made.
    /// </summary>
    public static bool HostText(string name, string value)
    {
        List<UIWindowBase> open = GetOpenWindows();
        UIBase owner = HostOwner(name) ?? (open.Count > 0 ? open[0] : null);
        if (owner == null)
        {
            return false;
        }
        owner.GetText(name).text = value;
        return true;
    }

    /// <summary>
    /// The top window (or one of its items) that has child name, or null.
    /// </summary>
    public static UIBase HostOwner(string name)
    {
        foreach (UIWindowBase w in GetOpenWindows())
        {
            UIBase owner = w.FindOwner(name);
            if (owner != null)
            {
                return owner;
            }
        }
        return null;
    }

    public static string Describe()
    {
        StringBuilder sb = new StringBuilder();
        foreach (UIWindowBase w in GetOpenWindows())
        {
            sb.Append('[').Append(w.UIName).Append("]\n");
            w.Describe(sb, "  ");
        }
        return sb.ToString();
    }
}

public class ReusingScrollItemBase : UIBase
{
    public virtual void SetContent(int index, Dictionary<string, object> data)
    {
    }
}

/// <summary>
/// A list on a child of a UI: one row item (prefab m_ItemName, a ReusingScrollItemBase) per data
/// entry, made through the owning UI's CreateItem and stacked downwards by row height.
/// </summary>
public class ReusingScrollRect : MonoBehaviour
{
    public string m_ItemName;
    List<UIBase> m_rows = new List<UIBase>();

    public void SetData(List<Dictionary<string, object>> data)
    {
        UIBase owner = GetComponentInParent<UIBase>();
        foreach (UIBase row in m_rows)
        {
            owner.DestroyItem(row);
        }
        m_rows.Clear();
        float y = 0;
        for (int i = 0; i < data.Count; i++)
        {
            ReusingScrollItemBase row = (ReusingScrollItemBase)owner.CreateItem(m_ItemName, name);
            RectTransform rt = (RectTransform)row.transform;
            rt.anchoredPosition = new Vector2(0, -y);
            y += rt.sizeDelta.y;
            m_rows.Add(row);
            row.SetContent(i, data[i]);
        }
    }
}

public delegate void UGUIJoyStickHandle(Vector3 dir);

/// <summary>
/// The on-screen stick: a drag reports its direction (x right, z up), a release reports zero.
/// </summary>
public class UGUIJoyStick_hide : MonoBehaviour
{
    public UGUIJoyStickHandle onJoyStick;

    public void Drag(Vector3 dir)
    {
        if (onJoyStick != null)
        {
            onJoyStick(dir);
        }
    }
}
