// Stands in for the Unity engine: Behaviour, MonoBehaviour (coroutines, Invoke) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool _enabled = true, _awoken, _onEnabled, _started;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (_gameObject != null && _gameObject._live && !_destroyed)
                {
                    if (value) Engine.Activate(this); else Engine.Disable(this);
                }
            }
        }
        public bool isActiveAndEnabled => _enabled && _gameObject != null && _gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName);
            var r = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Engine.StartCoroutine(this, r, methodName);
        }
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(c => c.Owner == this && c.Root == routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(c => c == routine);
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(c => c.Owner == this && c.Name == methodName);
        public void StopAllCoroutines() => Engine.StopCoroutines(c => c.Owner == this);

        public void Invoke(string methodName, float time) => Engine.Invokes.Add(new Engine.InvokeItem { Owner = this, Name = methodName, Due = Time.time + time, Repeat = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Invokes.Add(new Engine.InvokeItem { Owner = this, Name = methodName, Due = Time.time + time, Repeat = repeatRate });
        public void CancelInvoke() => Engine.Invokes.RemoveAll(i => i.Owner == this);
        public void CancelInvoke(string methodName) => Engine.Invokes.RemoveAll(i => i.Owner == this && i.Name == methodName);
        public bool IsInvoking() => Engine.Invokes.Any(i => i.Owner == this);
        public bool IsInvoking(string methodName) => Engine.Invokes.Any(i => i.Owner == this && i.Name == methodName);

    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Root;
        internal string Name;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Wait;
        internal double WaitUntilTime;
        internal int YieldFrame;
        internal bool Done;
    }

    public sealed class WaitForSeconds : YieldInstruction { internal float Seconds; public WaitForSeconds(float seconds) { Seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        float _until = -1;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting { get { if (_until < 0) _until = Time.unscaledTime + waitTime; if (Time.unscaledTime < _until) return true; _until = -1; return false; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction { readonly Func<bool> _p; public WaitUntil(Func<bool> predicate) { _p = predicate; } public override bool keepWaiting => !_p(); }
    public sealed class WaitWhile : CustomYieldInstruction { readonly Func<bool> _p; public WaitWhile(Func<bool> predicate) { _p = predicate; } public override bool keepWaiting => _p(); }
}
