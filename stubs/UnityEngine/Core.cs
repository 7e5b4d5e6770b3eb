// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour (scene objects and components).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : (other == null && IsNull(this));
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            // Gives "name (TypeName)" without the namespace; Unity prints the full type name, for
            // example "Cube (UnityEngine.GameObject)".
            return name + " (" + GetType().Name + ")";
        }

        // Destroy takes effect at the end of the frame (or at the start of the next one when called between frames).
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                EngineLoop.QueueDestroy(obj);
            }
        }

        internal virtual void DestroyNow()
        {
            m_Destroyed = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in GameObject.s_All.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T g)
                {
                    list.Add(g);
                }
                foreach (var c in go.m_Components)
                {
                    if (c is T t && !c.m_Destroyed)
                    {
                        list.Add(t);
                    }
                }
            }
            return list.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();
        internal readonly List<Component> m_Components = new List<Component>();
        private bool m_ActiveSelf = true;
        private readonly RectTransform m_Transform;

        public int layer;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, so casting transform to RectTransform always
            // succeeds. In Unity a new GameObject has a plain Transform, and the cast throws
            // unless a UI component has replaced it.
            m_Transform = new RectTransform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            s_All.Add(this);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf)
                {
                    return false;
                }
                var p = m_Transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            ChangeActive(() => m_ActiveSelf = value);
        }

        // Runs `change` (which may flip activeInHierarchy of this subtree) and sends Awake/OnEnable/OnDisable.
        internal void ChangeActive(Action change)
        {
            var subtree = new List<GameObject>();
            CollectSubtree(this, subtree);
            var before = subtree.ConvertAll(go => go.activeInHierarchy);
            change();
            for (int i = 0; i < subtree.Count; i++)
            {
                var go = subtree[i];
                if (go.m_Destroyed || go.activeInHierarchy == before[i])
                {
                    continue;
                }
                foreach (var c in go.m_Components.ToArray())
                {
                    if (c is Behaviour b)
                    {
                        if (go.activeInHierarchy)
                        {
                            b.Activated();
                        }
                        else
                        {
                            b.Deactivated();
                        }
                    }
                }
            }
        }

        private static void CollectSubtree(GameObject root, List<GameObject> list)
        {
            list.Add(root);
            foreach (var child in root.m_Transform.m_Children)
            {
                CollectSubtree(child.gameObject, list);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return m_Transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is Behaviour b && activeInHierarchy)
            {
                b.Activated();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in m_Components)
            {
                if (!c.m_Destroyed && c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = m_Transform as Transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent(typeof(T));
                if (c != null)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            var all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            CollectInChildren(this, includeInactive, list);
            return list.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (var c in go.m_Components)
            {
                if (!c.m_Destroyed && c is T t)
                {
                    list.Add(t);
                }
            }
            foreach (var child in go.m_Transform.m_Children)
            {
                CollectInChildren(child.gameObject, includeInactive, list);
            }
        }

        // Finds an active object by name, or by a path "a/b" (first part any active object's name).
        public static GameObject Find(string name)
        {
            // A leading slash is simply dropped, so "/a/b" may start at any active object of that
            // name here. Unity matches only a root object when the path begins with a slash.
            string first = name.TrimStart('/');
            string rest = null;
            int slash = first.IndexOf('/');
            if (slash >= 0)
            {
                rest = first.Substring(slash + 1);
                first = first.Substring(0, slash);
            }
            foreach (var go in s_All)
            {
                if (go.m_Destroyed || go.name != first || !go.activeInHierarchy)
                {
                    continue;
                }
                if (rest == null)
                {
                    return go;
                }
                var t = go.transform.Find(rest);
                if (t != null && t.gameObject.activeInHierarchy)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed)
            {
                return;
            }
            foreach (var child in m_Transform.m_Children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            bool active = activeInHierarchy;
            foreach (var c in m_Components.ToArray())
            {
                if (c is Behaviour b)
                {
                    b.Destroyed(active);
                }
                c.m_Destroyed = true;
            }
            m_Destroyed = true;
            m_Transform.SetParent(null, false);
            s_All.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            return m_GameObject.GetComponentInParent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        internal override void DestroyNow()
        {
            // Destroying a Transform is silently ignored here, while Unity reports an error that
            // destroying the transform component is not permitted.
            if (m_Destroyed || this is Transform)
            {
                return;
            }
            if (this is Behaviour b)
            {
                b.Destroyed(m_GameObject.activeInHierarchy);
            }
            m_Destroyed = true;
            m_GameObject.m_Components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;
        internal bool m_Awoken;
        internal bool m_Started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (m_Awoken && gameObject.activeInHierarchy)
                {
                    if (value)
                    {
                        EngineLoop.Call(this, "OnEnable");
                    }
                    else
                    {
                        EngineLoop.Call(this, "OnDisable");
                    }
                }
            }
        }

        // The object became active in the hierarchy (or the component was added to an active one).
        internal void Activated()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                EngineLoop.Call(this, "Awake");
            }
            if (m_Enabled && !m_Destroyed)
            {
                EngineLoop.Call(this, "OnEnable");
            }
        }

        internal void Deactivated()
        {
            EngineLoop.StopCoroutines(this);
            if (m_Enabled && m_Awoken)
            {
                EngineLoop.Call(this, "OnDisable");
            }
        }

        internal void Destroyed(bool active)
        {
            EngineLoop.StopCoroutines(this);
            if (active && m_Enabled && m_Awoken)
            {
                EngineLoop.Call(this, "OnDisable");
            }
            if (m_Awoken)
            {
                EngineLoop.Call(this, "OnDestroy");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineLoop.StartCoroutine(this, routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
