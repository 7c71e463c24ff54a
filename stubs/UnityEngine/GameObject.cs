// Stands in for the Unity engine: UnityEngine.GameObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true, _live, _pending, _asset, _dontDestroy;
        Transform _transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false) { foreach (var t in components) AddComponent(t); }
        internal GameObject(string name, bool pending)
        {
            this.name = name; _pending = pending;
            _transform = new Transform(); Attach(_transform);
            if (!pending) { Engine.Register(this); Engine.RefreshActive(this); }
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string can be set, and CompareTag matches by plain string equality; Unity accepts
        /// only tags defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here; Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool CompareTag(string t) => tag == t;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => !_destroyed && _activeSelf && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value || _destroyed) return;
            _activeSelf = value;
            Engine.RefreshActive(this);
        }

        internal void Attach(Component c)
        {
            c._gameObject = this;
            _components.Add(c);
            if (c is MonoBehaviour mb) Engine.Behaviours.Add(mb);
        }

        internal void ReplaceTransform(Transform nt)
        {
            var old = _transform;
            nt._gameObject = this;
            nt._localPosition = old._localPosition; nt._localRotation = old._localRotation; nt._localScale = old._localScale;
            nt._parent = old._parent; nt._children.AddRange(old._children);
            foreach (var c in nt._children) c._parent = nt;
            if (old._parent != null) old._parent._children[old._parent._children.FindIndex(x => ReferenceEquals(x, old))] = nt;
            _components[_components.FindIndex(x => ReferenceEquals(x, old))] = nt;
            old._destroyed = true;
            _transform = nt;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return _transform;
            if (type == typeof(RectTransform))
            {
                if (!(_transform is RectTransform)) ReplaceTransform(new RectTransform());
                return _transform;
            }
            foreach (var attr in type.GetCustomAttributes(true).Where(a => a.GetType().Name == "RequireComponent"))
                foreach (var f in attr.GetType().GetFields().Where(f => f.FieldType == typeof(Type)).Select(f => (Type)f.GetValue(attr))
                    .Concat(attr.GetType().GetProperties().Where(p => p.PropertyType == typeof(Type)).Select(p => (Type)p.GetValue(attr))).Distinct())
                    if (f != null && !f.IsAbstract && GetComponent(f) == null) AddComponent(f);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (_live) Engine.Activate(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in _components) if (!c._destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() => _components.Where(c => !c._destroyed && c is T).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => _components.Where(c => !c._destroyed && type.IsInstanceOfType(c)).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive) => GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            void Walk(Transform t)
            {
                if (t._destroyed || (!includeInactive && !t.gameObject.activeInHierarchy)) return;
                list.AddRange(t.gameObject.GetComponents(type));
                foreach (var ch in t._children.ToArray()) Walk(ch);
            }
            Walk(_transform);
            return list.ToArray();
        }
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type)
        {
            for (var t = _transform; t != null; t = t._parent)
                if (t.gameObject.activeInHierarchy) { var c = t.gameObject.GetComponent(type); if (c != null) return c; }
            return null;
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.Trim('/').Split('/');
                foreach (var go in Engine.SceneObjects.ToArray())
                    if (go.transform._parent == null && go.name == parts[0] && go.activeInHierarchy)
                    {
                        var t = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts.Skip(1)));
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return Engine.SceneObjects.FirstOrDefault(g => !g._destroyed && g.name == name && g.activeInHierarchy);
        }
    }
}
