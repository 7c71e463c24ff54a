// Stands in for the Unity engine: UnityEngine.Object (identity, Instantiate, Destroy, Find, Unity's null semantics).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        readonly int _id = ++_nextId;
        string _name = "";
        internal bool _destroyed;

        public virtual string name { get => _name; set => _name = value ?? ""; }
        public int GetInstanceID() => _id;
        /// <summary>
        /// Uses the short type name, as in "Cube (GameObject)"; Unity uses the full type name with
        /// its namespace, as in "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a._destroyed, bn = (object)b == null || b._destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && _destroyed;
        public override int GetHashCode() => _id;

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, true, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (obj != null) Engine.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (obj != null) Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // For a child object, this stub marks the root instead; Unity accepts only root
            // objects and logs a warning for a child.
            if (go != null) go.transform.root.gameObject._dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object FindObjectOfType(Type type) => FindAll(type).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type) => FindAll(type).ToArray();
        static IEnumerable<Object> FindAll(Type type)
        {
            foreach (var go in Engine.SceneObjects.ToArray())
            {
                if (go._destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (var c in go._components)
                    if (!c._destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
    }

    static class Cloner
    {
        public static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType());
                CopyFields(so, copy, new Dictionary<Object, Object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(srcGo, map);
            root.name = srcGo.name + "(Clone)";
            foreach (var kv in map)
                if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, map);
            var t = root.transform;
            if (pos.HasValue) { t._localPosition = pos.Value; t._localRotation = rot.Value; }
            else if (parent == null || worldStays) { t._localPosition = srcGo.transform.position; t._localRotation = srcGo.transform.rotation; }
            if (parent != null) t.SetParentRaw(parent, pos.HasValue || worldStays);
            foreach (var go in map.Values.OfType<GameObject>()) go._pending = false;
            Engine.Register(root);
            Engine.RefreshActive(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true);
            map[src] = go;
            go._activeSelf = src._activeSelf; go.tag = src.tag; go.layer = src.layer;
            var st = src.transform;
            if (st is RectTransform srt) { go.ReplaceTransform(new RectTransform()); ((RectTransform)go.transform).CopyFrom(srt); }
            var t = go.transform;
            map[st] = t;
            t._localPosition = st._localPosition; t._localRotation = st._localRotation; t._localScale = st._localScale;
            foreach (var c in src._components)
            {
                if (c is Transform || c._destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                map[c] = nc;
                if (c is Behaviour b) ((Behaviour)nc)._enabled = b._enabled;
            }
            foreach (var child in st._children.ToArray())
            {
                if (child._destroyed) continue;
                var cgo = CloneTree(child.gameObject, map);
                cgo.transform._parent = t; t._children.Add(cgo.transform);
            }
            return go;
        }

        static bool Serialized(FieldInfo f, bool engineType) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType) &&
            (engineType || f.IsPublic || f.GetCustomAttributes().Any(a => a.GetType().Name == "SerializeField"));

        static readonly HashSet<Type> _stops = new HashSet<Type> { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };
        public static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            for (var type = src.GetType(); type != null && !_stops.Contains(type); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f, engineType)) continue;
                    if (TryCopy(f.GetValue(src), f.FieldType, map, depth, out var v)) f.SetValue(dst, v);
                }
            }
        }

        static bool TryCopy(object v, Type t, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            if (t.IsValueType || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) { if (v is Object o && map.TryGetValue(o, out var m)) result = m; return true; }
            if (v == null) return depth == 0 ? false : true;
            // A delegate whose target is an engine object is rebuilt on the clone's copy of that
            // object, and any other delegate is dropped; Unity copies only persistent listeners
            // set in the Inspector, never those added with AddListener at run time.
            if (v is Delegate d) { result = d.Target is Object target ? Delegate.CreateDelegate(d.GetType(), map.TryGetValue(target, out var m) ? m : target, d.Method) : null; return result != null; }
            if (t.IsArray)
            {
                var a = (Array)v; var et = t.GetElementType();
                var na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) { if (!TryCopy(a.GetValue(i), et, map, depth + 1, out var e)) return false; na.SetValue(e, i); }
                result = na; return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = t.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) { if (TryCopy(e, et, map, depth + 1, out var ne)) nl.Add(ne); else if (!(e is Delegate)) return false; }
                result = nl; return true;
            }
            if (depth < 8 && v.GetType().IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && v.GetType().Assembly != typeof(object).Assembly)
            {
                object n;
                try { n = Activator.CreateInstance(v.GetType(), true); } catch { n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType()); }
                CopyFields(v, n, map, depth + 1);
                result = n; return true;
            }
            return false;
        }
    }
}
