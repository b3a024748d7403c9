/*
 * Stand-in for UnityEngine.EventSystems: the pointer event data, the handler interfaces,
 * ExecuteEvents, EventTrigger and an EventSystem whose input module works as a finger on a touch
 * screen: pressing sends enter and down to what lies under it (bubbling to the nearest parent
 * with a handler), moving while pressed sends enter/exit and, past 10 pixels, drag events to the
 * pressed object, and releasing sends up, click (when released over the pressed object), drop,
 * end-drag and exit.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    /// <summary>
    /// Only these fields are held; Unity's PointerEventData also carries the button, click count,
    /// pointer id, raycast results and scroll delta.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public bool dragging { get; set; }
        public bool eligibleForClick { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler => (h, e) => h.OnPointerEnter((PointerEventData)e);
        public static EventFunction<IPointerExitHandler> pointerExitHandler => (h, e) => h.OnPointerExit((PointerEventData)e);
        public static EventFunction<IPointerDownHandler> pointerDownHandler => (h, e) => h.OnPointerDown((PointerEventData)e);
        public static EventFunction<IPointerUpHandler> pointerUpHandler => (h, e) => h.OnPointerUp((PointerEventData)e);
        public static EventFunction<IPointerClickHandler> pointerClickHandler => (h, e) => h.OnPointerClick((PointerEventData)e);
        public static EventFunction<IBeginDragHandler> beginDragHandler => (h, e) => h.OnBeginDrag((PointerEventData)e);
        public static EventFunction<IDragHandler> dragHandler => (h, e) => h.OnDrag((PointerEventData)e);
        public static EventFunction<IEndDragHandler> endDragHandler => (h, e) => h.OnEndDrag((PointerEventData)e);
        public static EventFunction<IDropHandler> dropHandler => (h, e) => h.OnDrop((PointerEventData)e);

        static bool Handles<T>(Component c) => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled);

        /// <summary>Sends the event to the target's own handlers; no bubbling.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null) return false;
            bool handled = false;
            foreach (Component c in target.GetComponents<Component>())
                if (Handles<T>(c))
                {
                    handled = true;
                    Host.Guard(() => functor((T)(object)c, eventData));
                }
            return handled;
        }

        /// <summary>Sends the event to the nearest object at or above root that handles it.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(root);
            Execute(handler, eventData, callbackFunction);
            return handler;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
                foreach (Component c in t.gameObject.GetComponents<Component>())
                    if (Handles<T>(c)) return t.gameObject;
            return null;
        }
    }

    /// <summary>
    /// Unity's EventTriggerType also has scroll, select, deselect, update-selected, move,
    /// initialize-potential-drag, submit and cancel, and this stub lacks all of them.
    /// </summary>
    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, BeginDrag, EndDrag }

    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        void Send(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry e in triggers.ToArray()) if (e.eventID == id) e.callback.Invoke(eventData);
        }

        public void OnPointerEnter(PointerEventData eventData) => Send(EventTriggerType.PointerEnter, eventData);
        public void OnPointerExit(PointerEventData eventData) => Send(EventTriggerType.PointerExit, eventData);
        public void OnPointerDown(PointerEventData eventData) => Send(EventTriggerType.PointerDown, eventData);
        public void OnPointerUp(PointerEventData eventData) => Send(EventTriggerType.PointerUp, eventData);
        public void OnPointerClick(PointerEventData eventData) => Send(EventTriggerType.PointerClick, eventData);
        public void OnBeginDrag(PointerEventData eventData) => Send(EventTriggerType.BeginDrag, eventData);
        public void OnDrag(PointerEventData eventData) => Send(EventTriggerType.Drag, eventData);
        public void OnEndDrag(PointerEventData eventData) => Send(EventTriggerType.EndDrag, eventData);
        public void OnDrop(PointerEventData eventData) => Send(EventTriggerType.Drop, eventData);
    }

    public class EventSystem
    {
        /// <summary>
        /// An instance always exists here; in Unity, current stays null until an EventSystem
        /// component is enabled in the scene.
        /// </summary>
        public static EventSystem current { get; set; } = new EventSystem();

        PointerEventData m_Pointer;
        const float k_DragThreshold = 10;

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) =>
            Graphic.Raycast(null, eventData.position, raycastResults);

        // One frame of the touch input module.
        internal void Process()
        {
            // Only button 0 is read, as one pointer; Unity's standalone module tracks the left,
            // right and middle buttons, and its touch module tracks every finger.
            bool down = Input.GetMouseButtonDown(0), held = Input.GetMouseButton(0), up = Input.GetMouseButtonUp(0);
            // Nothing is sent while no button is down or changing, so there is no hover; Unity's
            // standalone module also sends enter and exit as an unpressed mouse moves.
            if (!down && !held && !up) return;
            PointerEventData data = down || m_Pointer == null ? m_Pointer = new PointerEventData(this) { position = Input.mousePosition } : m_Pointer;
            Vector2 position = Input.mousePosition;
            data.delta = position - data.position;
            data.position = position;
            var hits = new List<RaycastResult>();
            RaycastAll(data, hits);
            GameObject over = hits.Count > 0 ? hits[0].gameObject : null;

            if (down)
            {
                data.pressPosition = position;
                data.eligibleForClick = true;
                EnterExit(data, over);
                data.pointerPress = ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.pointerDownHandler)
                    ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
                // Unity also sends an initialize-potential-drag event to this object on press;
                // this stub has no such event.
                data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
            }
            if (up)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                GameObject click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
                if (data.pointerPress != null && data.pointerPress == click && data.eligibleForClick)
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
                else if (data.dragging)
                    ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.dropHandler);
                if (data.dragging) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
                EnterExit(data, null);
                m_Pointer = null;
                return;
            }
            if (down) return;
            EnterExit(data, over);
            if (data.pointerDrag == null) return;
            if (!data.dragging && (position - data.pressPosition).magnitude >= k_DragThreshold)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                data.dragging = true;
            }
            if (data.dragging && data.delta != Vector2.zero)
            {
                if (data.pointerPress != data.pointerDrag)
                {
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                    data.eligibleForClick = false;
                    data.pointerPress = null;
                }
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
            }
        }

        // Exit to the objects the pointer left and enter to those it reached, up to the parent
        // both share.
        static void EnterExit(PointerEventData data, GameObject over)
        {
            GameObject old = data.pointerEnter;
            if (old == over) return;
            var oldChain = new List<GameObject>();
            for (Transform t = old == null ? null : old.transform; t != null; t = t.parent) oldChain.Add(t.gameObject);
            var newChain = new List<GameObject>();
            for (Transform t = over == null ? null : over.transform; t != null; t = t.parent) newChain.Add(t.gameObject);
            foreach (GameObject go in oldChain)
                if (!newChain.Contains(go)) ExecuteEvents.Execute(go, data, ExecuteEvents.pointerExitHandler);
            data.pointerEnter = over;
            foreach (GameObject go in newChain)
                if (!oldChain.Contains(go)) ExecuteEvents.Execute(go, data, ExecuteEvents.pointerEnterHandler);
        }
    }
}
