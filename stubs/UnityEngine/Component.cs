// Stands in for the Unity engine: Component, Transform and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;
        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?.transform;
        public override string name { get => _gameObject?.name; set { if (_gameObject != null) _gameObject.name = value; } }
        public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
        public bool CompareTag(string t) => _gameObject.tag == t;
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public Component[] GetComponents(Type type) => _gameObject.GetComponents(type);
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type) => _gameObject.GetComponentInChildren(type);
        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
        public Component GetComponentInParent(Type type) => _gameObject.GetComponentInParent(type);
    }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = new Quaternion(0, 0, 0, 1);
        internal Vector3 _localScale = new Vector3(1, 1, 1);
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }
        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : QMul(_parent.rotation, _localRotation);
            set => _localRotation = _parent == null ? value : QMul(QInv(_parent.rotation), value);
        }
        public Vector3 lossyScale => _parent == null ? _localScale : Mul(_parent.lossyScale, _localScale);
        public Vector3 eulerAngles { get => ToEuler(rotation); set => rotation = FromEuler(value); }
        public Vector3 localEulerAngles { get => ToEuler(_localRotation); set => _localRotation = FromEuler(value); }

        public Vector3 TransformPoint(Vector3 p) => position + QRot(rotation, Mul(lossyScale, p));
        public Vector3 InverseTransformPoint(Vector3 p) { var s = lossyScale; var v = QRot(QInv(rotation), p - position); return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z)); }
        public void Translate(Vector3 t) => position = position + QRot(rotation, t);
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Rotate(Vector3 eulers) => _localRotation = QMul(_localRotation, FromEuler(eulers));
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount => _children.Count;
        public Transform GetChild(int i) => _children[i];
        public IEnumerator GetEnumerator() => _children.ToList().GetEnumerator();
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t._parent) if (t == p) return true; return false; }
        public void SetSiblingIndex(int i) { if (_parent == null) return; var l = _parent._children; l.RemoveRef(this); l.Insert(Math.Clamp(i, 0, l.Count), this); }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t._children.FirstOrDefault(c => !c._destroyed && c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p != null && p.IsChildOf(this)) return;
            SetParentRaw(p, worldPositionStays);
            if (p != null && p.gameObject._asset && !gameObject._asset) Engine.MakeAsset(gameObject);
            if (!gameObject._pending) Engine.RefreshActive(gameObject);
        }
        internal void SetParentRaw(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
            _parent?._children.RemoveRef(this);
            _parent = p;
            p?._children.Add(this);
            if (worldPositionStays)
            {
                rotation = rot; position = pos;
                if (p != null) { var ps = p.lossyScale; _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z)); }
                else _localScale = scale;
            }
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        internal static Quaternion QMul(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        internal static Quaternion QInv(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
        internal static Vector3 QRot(Quaternion q, Vector3 v)
        {
            if (q.x == 0 && q.y == 0 && q.z == 0) return v;
            var r = QMul(QMul(q, new Quaternion(v.x, v.y, v.z, 0)), QInv(q));
            return new Vector3(r.x, r.y, r.z);
        }
        internal static Quaternion FromEuler(Vector3 e)
        {
            const float d = (float)(Math.PI / 360.0);
            Quaternion qx = new Quaternion((float)Math.Sin(e.x * d), 0, 0, (float)Math.Cos(e.x * d));
            Quaternion qy = new Quaternion(0, (float)Math.Sin(e.y * d), 0, (float)Math.Cos(e.y * d));
            Quaternion qz = new Quaternion(0, 0, (float)Math.Sin(e.z * d), (float)Math.Cos(e.z * d));
            return QMul(QMul(qy, qx), qz);
        }
        internal static Vector3 ToEuler(Quaternion q)
        {
            double sx = Math.Clamp(2 * (q.w * q.x - q.y * q.z), -1, 1);
            double x = Math.Asin(sx), y = Math.Atan2(2 * (q.w * q.y + q.x * q.z), 1 - 2 * (q.x * q.x + q.y * q.y));
            double z = Math.Atan2(2 * (q.w * q.z + q.x * q.y), 1 - 2 * (q.x * q.x + q.z * q.z));
            float W(double r) { var a = (float)(r * 180 / Math.PI) % 360f; return a < 0 ? a + 360f : a; }
            return new Vector3(W(x), W(y), W(z));
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// offsetMin and offsetMax are plain stored values in this stub. In Unity, setting them
        /// moves the rect's corners and so changes sizeDelta and anchoredPosition.
        /// </summary>
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        /// <summary>
        /// Here anchoredPosition is just the local x and y. In Unity, it is measured from the
        /// anchors' reference point, not from the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition { get => new Vector2(_localPosition.x, _localPosition.y); set => _localPosition = new Vector3(value.x, value.y, _localPosition.z); }
        internal void CopyFrom(RectTransform o) { sizeDelta = o.sizeDelta; pivot = o.pivot; offsetMin = o.offsetMin; offsetMax = o.offsetMax; }
        /// <summary>
        /// The rect here comes from sizeDelta and pivot alone. Unity also adds the parent's size
        /// times the anchor spread, so stretched anchors give a larger rect there.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
