// Stand-in for the Unity engine: UI components (UnityEngine.UI, UnityEngine.EventSystems) holding their state.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class VertexHelper
    {
        private readonly List<Vector3> m_Positions = new List<Vector3>();

        public void Clear()
        {
            m_Positions.Clear();
        }
    }

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        protected bool useLegacyMeshGeneration = true;

        // Builds the graphic's mesh (a no-op base; subclasses fill it).
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite;
        public Sprite pressedSprite;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public SpriteState spriteState;
    }

    public class Button : Selectable
    {
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// This stub has no minValue, maxValue, wholeNumbers or onValueChanged, so the range is
        /// always 0..1 and setting the value notifies no listener, unlike Unity's Slider.
        /// </summary>
        private float m_Value;

        // Clamped to the slider's range, 0..1 by default, as the engine does.
        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp01(value); }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public Vector2 normalizedPosition;
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing;

        // Lays the active children out in rows from the top-left, as many columns as the width holds.
        private void LateUpdate()
        {
            // Unity places grid children in its layout pass using startCorner, startAxis,
            // childAlignment and constraint; this stub repositions them every LateUpdate, always
            // top-left and row by row.
            var rt = (RectTransform)transform;
            float width = rt.sizeDelta.x - padding.left - padding.right;
            int columns = Mathf.Max(1, Mathf.FloorToInt((width + spacing.x) / (cellSize.x + spacing.x)));
            int i = 0;
            for (int c = 0; c < rt.childCount; c++)
            {
                var child = (RectTransform)rt.GetChild(c);
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }
                child.sizeDelta = cellSize;
                float x = padding.left + (i % columns) * (cellSize.x + spacing.x) + cellSize.x * 0.5f;
                float y = padding.top + (i / columns) * (cellSize.y + spacing.y) + cellSize.y * 0.5f;
                child.anchoredPosition = new Vector2(x, -y);
                i++;
            }
        }
    }

    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }
    }
}
