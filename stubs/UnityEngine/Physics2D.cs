// Stands in for the Unity engine: 2D physics (Rigidbody2D moved by velocity and gravity, box/circle trigger overlaps) and LayerMask.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public bool isKinematic { get; set; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>();
        internal Vector2 Center { get { var p = transform.TransformPoint(new Vector3(offset.x, offset.y, 0)); return new Vector2(p.x, p.y); } }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
        internal Vector2 Half { get { var s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); } }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
    }

    public static class Physics2D
    {
        static readonly Dictionary<(int, int), (Collider2D, Collider2D)> _contacts = new Dictionary<(int, int), (Collider2D, Collider2D)>();

        internal static void Step(float dt)
        {
            foreach (var go in Engine.SceneObjects.ToArray())
            {
                if (!go._live) continue;
                var rb = go.GetComponent<Rigidbody2D>();
                if (rb == null) continue;
                // Gravity is fixed at -9.81 on y, scaled by gravityScale. Unity instead uses the
                // configurable Physics2D.gravity, which has the same value by default.
                if (!rb.isKinematic) rb.velocity += new Vector2(0, -9.81f * rb.gravityScale * dt);
                var t = go.transform;
                if (rb.velocity.x != 0 || rb.velocity.y != 0) { var p = t.position; t.position = new Vector3(p.x + rb.velocity.x * dt, p.y + rb.velocity.y * dt, p.z); }
            }
            var cols = Engine.SceneObjects.Where(g => g._live).SelectMany(g => g._components.OfType<Collider2D>()).Where(Active).ToArray();
            var now = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    // Only pairs with at least one trigger are handled. Two solid colliders never
                    // push each other apart or get OnCollisionEnter2D, as they would in Unity.
                    // OnTriggerStay2D is never sent either.
                    if (a.gameObject == b.gameObject || (!a.isTrigger && !b.isTrigger)) continue;
                    Rigidbody2D ra = a.attachedRigidbody, rbb = b.attachedRigidbody;
                    if ((ra == null && rbb == null) || ra == rbb) continue;
                    if (Overlap(a, b)) now.Add(Key(a, b));
                }
            var nowSet = new HashSet<(int, int)>(now.Select(Id));
            foreach (var kv in _contacts.Where(p => !nowSet.Contains(p.Key)).ToArray())
            {
                var pair = kv.Value;
                _contacts.Remove(kv.Key);
                if (Active(pair.Item1) && Active(pair.Item2)) { Send(pair.Item1, "OnTriggerExit2D", pair.Item2); Send(pair.Item2, "OnTriggerExit2D", pair.Item1); }
            }
            foreach (var pair in now)
            {
                if (_contacts.ContainsKey(Id(pair)) || !Active(pair.Item1) || !Active(pair.Item2)) continue;
                _contacts[Id(pair)] = pair;
                Send(pair.Item1, "OnTriggerEnter2D", pair.Item2);
                if (Active(pair.Item1) && Active(pair.Item2)) Send(pair.Item2, "OnTriggerEnter2D", pair.Item1);
            }
        }

        static (int, int) Id((Collider2D a, Collider2D b) p) => (p.a.GetInstanceID(), p.b.GetInstanceID());
        static bool Active(Collider2D c) => !c._destroyed && c._enabled && c._gameObject != null && c._gameObject._live;
        static (Collider2D, Collider2D) Key(Collider2D a, Collider2D b) => a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);

        static void Send(Collider2D target, string message, Collider2D other)
        {
            var gos = new List<GameObject> { target.gameObject };
            var rb = target.attachedRigidbody;
            if (rb != null && rb.gameObject != target.gameObject) gos.Add(rb.gameObject);
            foreach (var go in gos)
                foreach (var mb in go._components.OfType<MonoBehaviour>().ToArray())
                    if (!mb._destroyed && go._live && Engine.FindMethod(mb.GetType(), message) != null) Engine.Send(mb, message, other);
        }

        /// <summary>
        /// Boxes are tested as axis-aligned and the transform's rotation is ignored, unlike Unity.
        /// Collider shapes other than box and circle never overlap here.
        /// </summary>
        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                float r = ca.WorldRadius + cb.WorldRadius, dx = ca.Center.x - cb.Center.x, dy = ca.Center.y - cb.Center.y;
                return dx * dx + dy * dy < r * r;
            }
            if (a is BoxCollider2D ba && b is BoxCollider2D bb)
                return Math.Abs(ba.Center.x - bb.Center.x) < ba.Half.x + bb.Half.x && Math.Abs(ba.Center.y - bb.Center.y) < ba.Half.y + bb.Half.y;
            if (a is CircleCollider2D && b is BoxCollider2D) (a, b) = (b, a);
            if (a is BoxCollider2D box && b is CircleCollider2D c)
            {
                Vector2 bc = box.Center, h = box.Half, cc = c.Center;
                float nx = Math.Clamp(cc.x, bc.x - h.x, bc.x + h.x) - cc.x, ny = Math.Clamp(cc.y, bc.y - h.y, bc.y + h.y) - cc.y, r = c.WorldRadius;
                return nx * nx + ny * ny < r * r;
            }
            return false;
        }

        internal static void ResetAll() => _contacts.Clear();
    }

    public struct LayerMask
    {
        static readonly string[] _names = new string[32];
        static LayerMask()
        {
            string[] builtin = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
            Array.Copy(builtin, _names, builtin.Length);
            string[] user = { "Bomb", "BombExplosion", "Bullet", "Coin", "Enemy", "EnemyBullet", "Floor", "Griffon", "Meteor", "Player",
                "PowerupBullet", "PowerupDoubleBullets", "PowerupMagnet", "PowerupShield", "Roof", "Shield" };
            Array.Copy(user, 0, _names, 8, user.Length);
        }
        /// <summary>
        /// Layer names come from the fixed table above rather than from the project's settings.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(_names, layerName);
    }
}
