// Stand-in for the Unity engine: the frame loop (EngineLoop), coroutines, Time, Input, KeyCode, Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        // Frames run so far (the current one included while a Step runs).
        public static int FrameCount;

        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<Object> s_Destroys = new List<Object>();

        // One frame: Start (once), Update, LateUpdate, coroutines, end-of-frame coroutines, then pending destroys.
        public static void Step(float dt)
        {
            FrameCount++;
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            // Unity scales deltaTime and time by Time.timeScale and caps deltaTime at
            // maximumDeltaTime. Here both just advance by the raw step, so they track the unscaled
            // values.
            Time.deltaTime = dt;
            Time.time += Time.deltaTime;
            Input.BeginFrame();
            FlushDestroys();

            var behaviours = new List<MonoBehaviour>();
            foreach (var go in GameObject.s_All.ToArray())
            {
                foreach (var c in go.m_Components)
                {
                    if (c is MonoBehaviour b)
                    {
                        behaviours.Add(b);
                    }
                }
            }
            foreach (var b in behaviours)
            {
                if (!b.m_Started && Runs(b))
                {
                    b.m_Started = true;
                    Call(b, "Start");
                }
            }
            foreach (var b in behaviours)
            {
                if (b.m_Started && Runs(b))
                {
                    Call(b, "Update");
                }
            }
            foreach (var b in behaviours)
            {
                if (b.m_Started && Runs(b))
                {
                    Call(b, "LateUpdate");
                }
            }
            foreach (var co in s_Coroutines.ToArray())
            {
                // Any other yielded value resumes the routine on the next frame, whatever its
                // kind. Unity instead honours timed and custom yield instructions.
                if (!co.m_Done && co.m_Wait is not WaitForEndOfFrame && co.Ready())
                {
                    co.MoveNext();
                }
            }
            foreach (var co in s_Coroutines.ToArray())
            {
                if (!co.m_Done && co.m_Wait is WaitForEndOfFrame)
                {
                    co.MoveNext();
                }
            }
            s_Coroutines.RemoveAll(co => co.m_Done);
            FlushDestroys();
            Input.EndFrame();
        }

        private static bool Runs(Behaviour b)
        {
            return !b.m_Destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        // Calls a parameterless method by name (any access, searched up the class chain), as the engine does.
        // A method returning IEnumerator (e.g. "IEnumerator Start()") is run as a coroutine.
        internal static void Call(Behaviour b, string method)
        {
            var key = (b.GetType(), method);
            if (!s_Methods.TryGetValue(key, out var mi))
            {
                for (var t = b.GetType(); t != null && t != typeof(MonoBehaviour) && mi == null; t = t.BaseType)
                {
                    mi = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                s_Methods[key] = mi;
            }
            if (mi == null)
            {
                return;
            }
            object result;
            try
            {
                result = mi.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return;
            }
            if (result is IEnumerator routine && b is MonoBehaviour mb)
            {
                StartCoroutine(mb, routine);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            s_Coroutines.Add(co);
            co.MoveNext();
            return co;
        }

        internal static void StopCoroutines(Behaviour owner)
        {
            foreach (var co in s_Coroutines)
            {
                if (co.m_Owner == owner)
                {
                    co.m_Done = true;
                }
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            s_Destroys.Add(obj);
        }

        private static void FlushDestroys()
        {
            var due = s_Destroys.ToArray();
            s_Destroys.Clear();
            foreach (var o in due)
            {
                o.DestroyNow();
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        private int m_Frame;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        internal bool Ready()
        {
            if (m_Frame >= EngineLoop.FrameCount)
            {
                return false;
            }
            if (m_Wait is Coroutine inner)
            {
                return inner.m_Done;
            }
            return true;
        }

        // Runs the routine to its next yield; a yielded IEnumerator runs nested.
        internal void MoveNext()
        {
            m_Wait = null;
            while (m_Stack.Count > 0)
            {
                if (m_Owner.m_Destroyed)
                {
                    break;
                }
                var top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    break;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                m_Wait = top.Current;
                m_Frame = EngineLoop.FrameCount;
                return;
            }
            m_Done = true;
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
        public static float unscaledDeltaTime;
        public static float unscaledTime;

        // Real time in the engine is the loop's unscaled clock here.
        public static float realtimeSinceStartup
        {
            get { return unscaledTime; }
        }
    }

    /// <summary>
    /// Only these keys are defined, with the same values as Unity's KeyCode, which has many more.
    /// </summary>
    public enum KeyCode
    {
        Space = 32,
        A = 97,
        D = 100,
        G = 103,
        J = 106,
        S = 115,
        W = 119,
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_PendingDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_PendingUp = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();

        // The host holds or releases a key; the edge is seen during the next Step.
        public static void SetKey(KeyCode key, bool held)
        {
            if (held && s_Held.Add(key))
            {
                s_PendingDown.Add(key);
            }
            else if (!held && s_Held.Remove(key))
            {
                s_PendingUp.Add(key);
            }
        }

        internal static void BeginFrame()
        {
            s_Down.UnionWith(s_PendingDown);
            s_Up.UnionWith(s_PendingUp);
            s_PendingDown.Clear();
            s_PendingUp.Clear();
        }

        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
        }

        private static Touch[] s_Touches = new Touch[0];

        // The host puts touches on the screen at these positions (none lifts them).
        public static void SetTouches(params Vector2[] positions)
        {
            s_Touches = Array.ConvertAll(positions, p => new Touch { position = p });
        }

        public static int touchCount
        {
            get { return s_Touches.Length; }
        }

        public static Touch[] touches
        {
            get { return s_Touches; }
        }

        // No mouse here: no mouse buttons, the mouse stays at the origin.
        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        // Mouse axes are the pointer's movement (none here); other axes are not set up.
        public static float GetAxis(string axisName)
        {
            if (axisName == "Mouse X" || axisName == "Mouse Y")
            {
                return 0f;
            }
            // Unity's default input settings define axes such as Horizontal and Vertical. Here
            // every axis except the two mouse ones throws.
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        public static bool GetKey(KeyCode key)
        {
            return s_Held.Contains(key) || s_Down.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_Up.Contains(key);
        }
    }

    /// <summary>
    /// Only the position is kept, while Unity's Touch also carries a finger id, phase, delta and
    /// more.
    /// </summary>
    public struct Touch
    {
        public Vector2 position;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }
}
