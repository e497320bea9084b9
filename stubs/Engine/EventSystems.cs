// Stand-in for UnityEngine.EventSystems, written for this project from the scripts' use of it:
// the selection, the raycast (graphics hit by the pointer, topmost first, then colliders that the
// cameras see under it, nearest first) and the handler interfaces. Pointer events are sent by the
// host part (Host.PointerClick...), not by an input module.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position;
        public int clickCount, pointerId;
        public InputButton button;
        public GameObject pointerEnter;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public float distance;
        public float index;
        public int depth;
        public Vector3 worldPosition;
        public Vector2 screenPosition;
        public override string ToString() { return "Name: " + gameObject + "\nDistance: " + distance + "\nIndex: " + index + "\nDepth: " + depth; }
    }

    public class EventSystem : UIBehaviour
    {
        // Enabled event systems; the first one is current.
        static readonly List<EventSystem> s_systems = new List<EventSystem>();
        static EventSystem() { Host.AddReset(() => s_systems.Clear()); }

        public static EventSystem current
        {
            get { return s_systems.Count > 0 ? s_systems[0] : null; }
            set { if (value == null) return; s_systems.Remove(value); s_systems.Insert(0, value); }
        }

        GameObject m_selected;
        bool m_selecting;
        public GameObject firstSelectedGameObject;
        public GameObject currentSelectedGameObject { get { return m_selected; } }
        public bool alreadySelecting { get { return m_selecting; } }

        protected override void OnEnable() { base.OnEnable(); s_systems.Add(this); }
        protected override void OnDisable() { s_systems.Remove(this); base.OnDisable(); }
        protected override void Start() { base.Start(); if (firstSelectedGameObject) SetSelectedGameObject(firstSelectedGameObject); }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

        /// <summary>The old selection gets OnDeselect, the new one OnSelect (handlers and EventTrigger entries).</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_selecting) { Debug.LogError("Attempting to select " + selected + " while already selecting an object."); return; }
            if (selected == m_selected) return;
            m_selecting = true;
            try
            {
                Execute<IDeselectHandler>(m_selected, EventTriggerType.Deselect, pointer, (h, e) => h.OnDeselect(e));
                m_selected = selected;
                Execute<ISelectHandler>(m_selected, EventTriggerType.Select, pointer, (h, e) => h.OnSelect(e));
            }
            finally { m_selecting = false; }
        }

        /// <summary>Sends an event to the enabled handlers of an active object, as Unity's ExecuteEvents does.</summary>
        internal static void Execute<T>(GameObject target, EventTriggerType type, BaseEventData data, Action<T, BaseEventData> call) where T : class
        {
            if (!target || !target.activeInHierarchy) return;
            foreach (Component c in target.m_components.ToArray())
            {
                if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                if (c is T h) call(h, data);
                if (c is EventTrigger trigger)
                    foreach (EventTrigger.Entry e in trigger.triggers.ToArray())
                        if (e.eventID == type) e.callback.Invoke(data);
            }
        }

        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }
        public bool IsPointerOverGameObject(int pointerId)
        {
            var results = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = Input.mousePosition, pointerId = pointerId }, results);
            return results.Count > 0;
        }

        /// <summary>Enabled raycast-target graphics on active objects whose screen rectangle holds the
        /// pointer, topmost (latest in hierarchy order) first, all at distance 0 (CanvasGroups with
        /// blocksRaycasts off hide their children); then, as a physics raycaster on each enabled
        /// camera, the colliders a ray through the pointer hits, nearest first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var hits = new List<KeyValuePair<int, Graphic>>();
            int order = 0;
            foreach (GameObject root in Host.s_gameObjects.ToArray())
                if (root.transform.parent == null) Collect(root, eventData.position, hits, ref order);
            foreach (var hit in hits.OrderByDescending(h => h.Key))
                raycastResults.Add(new RaycastResult
                {
                    gameObject = hit.Value.gameObject, distance = 0, index = raycastResults.Count, depth = hit.Key,
                    screenPosition = eventData.position, worldPosition = new Vector3(eventData.position.x, eventData.position.y, 0)
                });
            foreach (Camera camera in Camera.allCameras)
                foreach (RaycastHit hit in Physics.RaycastAll(camera.ScreenPointToRay(eventData.position)))
                    raycastResults.Add(new RaycastResult
                    {
                        gameObject = hit.collider.gameObject, distance = hit.distance, index = raycastResults.Count,
                        screenPosition = eventData.position, worldPosition = hit.point
                    });
        }

        static void Collect(GameObject go, Vector2 p, List<KeyValuePair<int, Graphic>> hits, ref int order)
        {
            if (go.m_destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.m_components)
                if (c is Graphic g && g.isActiveAndEnabled && g.raycastTarget && g.rectTransform != null)
                {
                    order++;
                    if (ScreenRect(g.rectTransform).Contains(p) && CanvasGroup.Allows(go, true)) hits.Add(new KeyValuePair<int, Graphic>(order, g));
                }
            foreach (Transform child in go.transform.m_children.ToArray()) Collect(child.gameObject, p, hits, ref order);
        }

        /// <summary>The screen-space bounding rectangle of a RectTransform (position, rect, lossyScale).</summary>
        internal static Rect ScreenRect(RectTransform rt)
        {
            var c = new Vector3[4];
            rt.GetWorldCorners(c);
            float x0 = c.Min(v => v.x), y0 = c.Min(v => v.y), x1 = c.Max(v => v.x), y1 = c.Max(v => v.y);
            return new Rect(x0, y0, x1 - x0, y1 - y0);
        }
    }

    public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Select = 9, Deselect = 10 }

    // The host part and EventSystem.Execute dispatch the entries; EventTrigger itself implements no
    // handler interface, so an entry runs once per event.
    public class EventTrigger : MonoBehaviour
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable] public class Entry { public EventTriggerType eventID = EventTriggerType.PointerClick; public TriggerEvent callback = new TriggerEvent(); }
        public List<Entry> triggers = new List<Entry>();
    }
}
