// Stand-in for Unity's Canvas, CanvasGroup, CanvasScaler, layout groups, LayoutElement, ContentSizeFitter and
// ScrollRect (engine not available headless): they hold their values; no layout is computed.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        /// <summary>
        /// Stays as set here; in Unity the CanvasScaler overwrites it from the screen size, and
        /// this CanvasScaler computes nothing.
        /// </summary>
        public float scaleFactor { get; set; } = 1f;
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }

    [Serializable]
    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public float matchWidthOrHeight { get; set; }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
    }

    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout { get; set; }
        public int layoutPriority { get; set; } = 1;
        public float minWidth { get; set; } = -1f;
        public float minHeight { get; set; } = -1f;
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
        public float flexibleWidth { get; set; } = -1f;
        public float flexibleHeight { get; set; } = -1f;
    }

    public class ContentSizeFitter : UIBehaviour { }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        Vector2 position = new Vector2(0, 1);
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        /// <summary>
        /// A stored value here, where Unity derives it from the content's place in the viewport;
        /// setting it moves no content.
        /// </summary>
        public Vector2 normalizedPosition
        {
            get => position;
            set { if (value == position) return; position = value; onValueChanged.Invoke(value); }
        }
        public float horizontalNormalizedPosition { get => position.x; set => normalizedPosition = new Vector2(value, position.y); }
        public float verticalNormalizedPosition { get => position.y; set => normalizedPosition = new Vector2(position.x, value); }
        /// <summary>
        /// These do nothing here; in Unity dragging and scrolling move the content.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public virtual void OnScroll(PointerEventData eventData) { }
    }
}
