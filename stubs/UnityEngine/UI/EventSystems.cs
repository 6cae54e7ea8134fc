// Stand-in for Unity's UnityEngine.EventSystems (engine not available headless): the EventSystem, pointer event data,
// the handler interfaces and ExecuteEvents. Nothing is raycast: the host sends clicks to named objects.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem currentValue;
        // As in every Unity scene with UI, there is one: found, or made when first asked for.
        public static EventSystem current
        {
            get
            {
                if (currentValue == null) currentValue = FindObjectOfType<EventSystem>() ?? new GameObject("EventSystem").AddComponent<EventSystem>();
                return currentValue;
            }
            set { currentValue = value; }
        }
        public GameObject currentSelectedGameObject => null;
        void OnEnable() { if (currentValue == null) currentValue = this; }
        // No pointer hovers any UI in the stand-in; world taps pass through.
        public bool IsPointerOverGameObject() { return false; }
        public bool IsPointerOverGameObject(int pointerId) { return false; }
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
        public void Use() { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 scrollDelta { get; set; }
        public bool dragging { get; set; }
        public bool useDragThreshold { get; set; } = true;
        public GameObject pointerDrag { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public float distance;
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);
        public static readonly EventFunction<IScrollHandler> scrollHandler = (h, d) => h.OnScroll((PointerEventData)d);

        // Calls the handler on every enabled component of the object that implements T; true if there was one.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            bool any = false;
            foreach (T handler in target.GetComponents<T>())
            {
                if (handler is Behaviour b && !b.isActiveAndEnabled) continue;
                functor(handler, eventData);
                any = true;
            }
            return any;
        }
    }
}
