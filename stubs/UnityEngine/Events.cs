// Stands in for the Unity engine: UnityEngine.Events (UnityEvent, UnityAction).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase<TAction> where TAction : Delegate
    {
        protected List<TAction> _calls = new List<TAction>(); // a clone keeps the calls on objects (as persistent listeners), pointed at the clone's copies
        public void AddListener(TAction call) => _calls.Add(call);
        public void RemoveListener(TAction call) => _calls.Remove(call);
        public void RemoveAllListeners() => _calls.Clear();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() { foreach (var c in _calls.ToArray()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 a) { foreach (var c in _calls.ToArray()) c(a); }
    }
}
