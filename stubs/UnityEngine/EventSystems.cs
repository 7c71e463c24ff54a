// Stands in for the Unity engine: UnityEngine.EventSystems (EventSystem selection, event data, EventTrigger, handler interfaces).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }

    public enum MoveDirection { Left, Up, Right, Down, None }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is ignored here; Unity's BaseEventData keeps it and exposes it
        /// through its properties.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
        public MoveDirection moveDir { get; set; }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> _systems = new List<EventSystem>();
        static EventSystem() { Engine.OnReset += () => _systems.Clear(); }
        public static EventSystem current => _systems.Count > 0 ? _systems[0] : null;

        GameObject _selected;
        public GameObject currentSelectedGameObject => _selected;
        public bool alreadySelecting { get; private set; }

        protected override void OnEnable() => _systems.Add(this);
        protected override void OnDisable() => _systems.Remove(this);

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (alreadySelecting) { Debug.LogError("Attempting to select " + selected + " while already selecting an object."); return; }
            alreadySelecting = true;
            if (selected != _selected)
            {
                Execute<IDeselectHandler>(_selected, h => h.OnDeselect(pointer));
                _selected = selected;
                Execute<ISelectHandler>(_selected, h => h.OnSelect(pointer));
            }
            alreadySelecting = false;
        }

        internal static void Execute<T>(GameObject target, Action<T> call) where T : class
        {
            if (target == null || !target.activeInHierarchy) return;
            foreach (var c in target.GetComponents<T>())
                if (!(c is Behaviour b) || b.isActiveAndEnabled) call(c);
        }
    }

    /// <summary>
    /// Empty here, so it reads no input and sends no events; Unity's module turns mouse, keyboard
    /// and controller input into UI events.
    /// </summary>
    public class StandaloneInputModule : UIBehaviour { }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected, Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel }

    /// <summary>
    /// Only Select and Deselect entries fire here; Unity's EventTrigger also handles the pointer,
    /// drag, move, submit and cancel events.
    /// </summary>
    public class EventTrigger : MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates;
        public List<Entry> triggers { get => m_Delegates ??= new List<Entry>(); set => m_Delegates = value; }

        void Execute(EventTriggerType id, BaseEventData data)
        {
            foreach (var e in triggers.ToArray()) if (e.eventID == id) e.callback.Invoke(data);
        }
        public virtual void OnSelect(BaseEventData eventData) => Execute(EventTriggerType.Select, eventData);
        public virtual void OnDeselect(BaseEventData eventData) => Execute(EventTriggerType.Deselect, eventData);
    }
}
