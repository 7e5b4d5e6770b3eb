// Stand-in for the Unity engine: Transform and RectTransform (hierarchy, plain positions without parent rotation/scale).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> m_Children = new List<Transform>();
        private Transform m_Parent;

        public Vector3 localPosition;
        /// <summary>
        /// Unity returns localEulerAngles and eulerAngles wrapped to 0..360; this field and the
        /// parent sums keep whatever was stored or added, so values can pass 360 or go below 0.
        /// </summary>
        public Vector3 localEulerAngles;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent)
            {
                return;
            }
            Vector3 world = position;
            Vector3 worldEuler = eulerAngles;
            gameObject.ChangeActive(() =>
            {
                if (m_Parent != null)
                {
                    m_Parent.m_Children.Remove(this);
                }
                m_Parent = p;
                if (p != null)
                {
                    p.m_Children.Add(this);
                }
            });
            // Only position and euler angles are kept here; Unity's SetParent with
            // worldPositionStays also adjusts localScale to keep the world scale, while this stub
            // leaves localScale unchanged.
            if (worldPositionStays)
            {
                position = world;
                eulerAngles = worldEuler;
            }
        }

        // World position = parent's world position + local position (parent rotation and scale ignored).
        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        public Vector3 eulerAngles
        {
            get { return m_Parent == null ? localEulerAngles : m_Parent.eulerAngles + localEulerAngles; }
            set { localEulerAngles = m_Parent == null ? value : value - m_Parent.eulerAngles; }
        }

        // Facing from the yaw (y) and pitch (x) angles, as Unity's rotation * Vector3.forward.
        public Vector3 forward
        {
            get
            {
                Vector3 e = eulerAngles;
                double yaw = e.y * Math.PI / 180.0, pitch = e.x * Math.PI / 180.0;
                return new Vector3((float)(Math.Sin(yaw) * Math.Cos(pitch)), (float)-Math.Sin(pitch), (float)(Math.Cos(yaw) * Math.Cos(pitch)));
            }
            set
            {
                Vector3 f = value.normalized;
                if (f == Vector3.zero)
                {
                    return;
                }
                float pitch = (float)(-Math.Asin(Mathf.Clamp(f.y, -1f, 1f)) * 180.0 / Math.PI);
                float yaw = (float)(Math.Atan2(f.x, f.z) * 180.0 / Math.PI);
                eulerAngles = new Vector3(pitch, yaw, 0f);
            }
        }

        // Turns about an axis by angle degrees (added to the euler angles; exact for one principal axis).
        public void Rotate(Vector3 axis, float angle)
        {
            localEulerAngles += axis.normalized * angle;
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        // A direct child by name, or a path "a/b/c" of children.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                Transform found = null;
                foreach (var c in t.m_Children)
                {
                    if (c.name == part)
                    {
                        found = c;
                        break;
                    }
                }
                if (found == null)
                {
                    return null;
                }
                t = found;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
