// Stands in for the Unity engine: the player's frame loop, life cycle messages, coroutines, invokes (plus the host/test extras).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal class InvokeItem { public MonoBehaviour Owner; public string Name; public double Due; public float Repeat; }

        internal static readonly List<GameObject> SceneObjects = new List<GameObject>();
        internal static readonly List<GameObject> Assets = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeItem> Invokes = new List<InvokeItem>();
        static readonly List<(Object obj, double due)> _destroys = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        public static event Action<float, float> LateTick;
        public static event Action OnReset;

        public static void Run(float seconds)
        {
            for (double t = 0; t < seconds - 1e-6; t += 1.0 / 60) RunFrame(1f / 60);
        }

        public static void RunFrame(float seconds)
        {
            Time.Advance(seconds);
            foreach (var b in Behaviours.ToArray())
                if (!b._started && Live(b)) { b._started = true; if (Call(b, "Start") is IEnumerator e) b.StartCoroutine(e); }
            // Physics steps once per frame with that frame's deltaTime. Unity steps physics by
            // fixedDeltaTime, zero or more times per frame, before Update.
            Physics2D.Step(Time.deltaTime);
            foreach (var b in Behaviours.ToArray()) if (b._started && Live(b)) Call(b, "Update");
            ResumeCoroutines(false);
            foreach (var i in Invokes.ToArray())
            {
                if (i.Due > Time._time + 1e-6 || !Invokes.Contains(i)) continue;
                if (i.Owner._destroyed) { Invokes.Remove(i); continue; }
                if (!i.Owner._gameObject._live) continue;
                if (i.Repeat < 0) Invokes.Remove(i); else i.Due += Math.Max(i.Repeat, 1e-4f);
                Send(i.Owner, i.Name, null);
            }
            foreach (var b in Behaviours.ToArray()) if (b._started && Live(b)) Call(b, "LateUpdate");
            Raise(LateTick, Time.deltaTime, Time.unscaledDeltaTime);
            ResumeCoroutines(true);
            DestroyDue();
            SceneManager.ProcessPending();
            DestroyDue();
        }

        static void DestroyDue()
        {
            for (int pass = 0; pass < 4 && _destroys.Any(Due); pass++)
            {
                var due = _destroys.Where(Due).ToArray();
                _destroys.RemoveAll(Due);
                foreach (var d in due) if (!d.obj._destroyed) DestroyNow(d.obj);
            }
        }

        public static void Reset()
        {
            for (int pass = 0; pass < 3 && (SceneObjects.Count > 0 || Assets.Count > 0); pass++)
            {
                foreach (var go in SceneObjects.Concat(Assets).Where(g => g.transform._parent == null).ToArray()) DestroyNow(go);
                Assets.Clear();
            }
            SceneObjects.Clear(); Behaviours.Clear(); Coroutines.Clear(); Invokes.Clear(); _destroys.Clear();
            SceneManager.ResetAll(); Resources.ResetAll(); PlayerPrefs.ResetCache(); Physics2D.ResetAll();
            Time.ResetAll(); Application.ResetAll();
            OnReset?.Invoke();
        }

        public static GameObject NewPrefab(string name)
        {
            var go = new GameObject(name, true) { _asset = true };
            go._pending = false;
            Assets.Add(go);
            return go;
        }

        static bool Due((Object obj, double due) d) => d.due <= Time._time + 1e-6;
        internal static void RemoveRef<T>(this List<T> list, T item) where T : class { int i = list.FindIndex(x => ReferenceEquals(x, item)); if (i >= 0) list.RemoveAt(i); }
        internal static bool Live(Behaviour b) => !b._destroyed && b._enabled && b._onEnabled && b._gameObject._live;

        internal static void Register(GameObject root)
        {
            if (root._asset) return;
            SceneObjects.Add(root);
            foreach (var c in root.transform._children) Register(c.gameObject);
        }

        internal static void MakeAsset(GameObject go)
        {
            go._asset = true; go._live = false;
            SceneObjects.RemoveRef(go);
            foreach (var c in go.transform._children) MakeAsset(c.gameObject);
        }

        internal static void RefreshActive(GameObject go)
        {
            if (go._destroyed) return;
            bool live = !go._asset && !go._pending && go.activeInHierarchy;
            if (live != go._live)
            {
                go._live = live;
                foreach (var c in go._components.ToArray())
                {
                    if (go._live != live || go._destroyed) break;
                    if (c._destroyed) continue;
                    if (live) Activate(c);
                    else if (c is Behaviour b) { Disable(b); if (b is MonoBehaviour mb) StopCoroutines(x => x.Owner == mb); }
                }
                if (go._live != live) return;
            }
            foreach (var t in go.transform._children.ToArray()) RefreshActive(t.gameObject);
        }

        internal static void Activate(Component c)
        {
            if (!(c is Behaviour b)) return;
            var go = b._gameObject;
            if (!b._awoken) { b._awoken = true; if (b is MonoBehaviour) Call(b, "Awake"); }
            if (b._enabled && !b._onEnabled && go._live && !b._destroyed)
            {
                b._onEnabled = true;
                if (b is MonoBehaviour) Call(b, "OnEnable");
            }
        }

        internal static void Disable(Behaviour b)
        {
            if (!b._onEnabled) return;
            b._onEnabled = false;
            if (b is MonoBehaviour) Call(b, "OnDisable");
        }

        internal static void ScheduleDestroy(Object obj, float t) => _destroys.Add((obj, Time._time + t));

        /// <summary>
        /// Passing a Transform destroys its whole GameObject here. Unity refuses to destroy a
        /// Transform and logs an error saying to destroy the GameObject instead.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            if (obj is GameObject go)
            {
                if (go._live) { var self = go._activeSelf; go._activeSelf = false; RefreshActive(go); go._activeSelf = self; }
                DestroyTree(go);
                go.transform._parent?._children.RemoveRef(go.transform);
                go.transform._parent = null;
            }
            else if (obj is Transform) DestroyNow(((Transform)obj).gameObject);
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    Disable(b);
                    if (b is MonoBehaviour mb) { StopCoroutines(x => x.Owner == mb); Invokes.RemoveAll(i => i.Owner == mb); }
                    if (b._awoken && b is MonoBehaviour) Call(b, "OnDestroy");
                    Behaviours.RemoveRef(b as MonoBehaviour);
                }
                c._destroyed = true;
                c._gameObject?._components.RemoveRef(c);
            }
            else obj._destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            if (go._destroyed) return;
            foreach (var c in go._components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(x => x.Owner == mb); Invokes.RemoveAll(i => i.Owner == mb);
                    if (mb._awoken && !mb._destroyed) Call(mb, "OnDestroy");
                }
            go._destroyed = true;
            foreach (var c in go._components) { c._destroyed = true; if (c is MonoBehaviour mb) Behaviours.RemoveRef(mb); }
            SceneObjects.RemoveRef(go); Assets.RemoveRef(go);
            foreach (var t in go.transform._children.ToArray()) DestroyTree(t.gameObject);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return _methods[(type, name)] = m;
        }

        // The player leaves the window (true) or comes back (false).
        public static void ApplicationPause(bool pause) => SendLive("OnApplicationPause", pause);

        // A message that every live behaviour hears, as OnApplicationQuit and OnApplicationPause.
        internal static void SendLive(string name, object arg)
        {
            foreach (var b in Behaviours.ToArray().Where(b => !b._destroyed && b._gameObject._live)) Send(b, name, arg, false);
        }

        internal static object Call(object target, string name) => Send(target, name, null, false);
        internal static object Send(object target, string name, object arg, bool warn = true)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) { if (warn) Console.Error.WriteLine($"{name} not found on {target.GetType().Name}"); return null; }
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException ex) { Log(ex.InnerException); return null; }
            catch (ArgumentException ex) { Log(ex); return null; }
        }
        internal static void Raise(Delegate d, params object[] args)
        {
            if (d == null) return;
            foreach (var h in d.GetInvocationList())
                try { h.DynamicInvoke(args); } catch (TargetInvocationException ex) { Log(ex.InnerException); }
        }
        internal static void Log(Exception ex) => Console.Error.WriteLine("Exception: " + ex);

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!owner._gameObject._live)
            {
                Console.Error.WriteLine($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { Owner = owner, Root = routine, Name = name };
            c.Stack.Push(routine);
            Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> match)
        {
            foreach (var c in Coroutines.Where(match).ToArray()) { c.Done = true; Coroutines.Remove(c); }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var c in Coroutines.ToArray())
            {
                if (c.Done) continue;
                if (c.Owner._destroyed || !c.Owner._gameObject._live) { c.Done = true; Coroutines.Remove(c); continue; }
                bool ready = endOfFrame ? c.Wait is WaitForEndOfFrame : c.Wait switch
                {
                    WaitForEndOfFrame _ => false,
                    _ when c.YieldFrame >= Time.frameCount => false,
                    WaitForSeconds _ => Time._time + 1e-5 >= c.WaitUntilTime,
                    Coroutine other => other.Done,
                    _ => true,
                };
                if (ready) Step(c);
                if (c.Done) Coroutines.Remove(c);
            }
        }

        static void Step(Coroutine c)
        {
            while (!c.Done)
            {
                if (c.Stack.Count == 0) { c.Done = true; break; }
                var top = c.Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Log(ex); c.Done = true; break; }
                if (c.Done) break;
                if (!moved) { c.Stack.Pop(); continue; }
                var y = top.Current;
                c.YieldFrame = Time.frameCount; c.Wait = y;
                if (y is WaitForSeconds w) c.WaitUntilTime = Time._time + w.Seconds;
                else if (y is IEnumerator e) { c.Stack.Push(e); continue; }
                break;
            }
            if (c.Done) Coroutines.Remove(c);
        }
    }
}
