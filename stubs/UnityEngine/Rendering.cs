// Stands in for the Unity engine: cameras, renderers, sprites, textures, materials, canvases, Animator, ParticleSystem (state kept, nothing drawn).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                var cams = Object.FindObjectsOfType<Camera>();
                // When no camera is tagged MainCamera, this stub falls back to any camera. Unity
                // returns null in that case.
                return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
            }
        }
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public bool allowHDR { get; set; }
        public float aspect => Screen.width * rect.width / (Screen.height * rect.height);

        /// <summary>
        /// The projection is always orthographic and ignores rotation, even when orthographic is
        /// false. Unity would use a perspective projection then.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2 * orthographicSize, p.z + v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var p = transform.position;
            return new Vector3((w.x - p.x) / (2 * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2 * orthographicSize) + 0.5f, w.z - p.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) =>
            ViewportToWorldPoint(new Vector3((s.x - rect.x * Screen.width) / (rect.width * Screen.width), (s.y - rect.y * Screen.height) / (rect.height * Screen.height), s.z));
    }

    public class Renderer : Component
    {
        static readonly List<Renderer> _all = new List<Renderer>();
        static Renderer()
        {
            Engine.LateTick += (dt, udt) => CheckVisibility();
            Engine.OnReset += () => _all.Clear();
        }
        public Renderer() { _all.Add(this); }

        Material _material;
        [NonSerialized] bool _ownMaterial, _visible;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Material sharedMaterial { get => _material; set { _material = value; _ownMaterial = false; } }
        // Like Unity, reading material gives this renderer its own copy of the shared one.
        public Material material
        {
            get { if (_material != null && !_ownMaterial) { _material = new Material(_material); _ownMaterial = true; } return _material; }
            set => sharedMaterial = value;
        }
        internal virtual Vector2 Extents => Vector2.zero;

        // Like the player's render pass: a renderer whose object enters or leaves every camera's view gets OnBecameVisible/OnBecameInvisible.
        static void CheckVisibility()
        {
            _all.RemoveAll(r => r._destroyed);
            var views = Object.FindObjectsOfType<Camera>().Select(c => (min: c.ViewportToWorldPoint(Vector3.zero), max: c.ViewportToWorldPoint(new Vector3(1, 1, 0)))).ToArray();
            foreach (var r in _all.ToArray())
            {
                var go = r.gameObject;
                if (go == null || !go._live) { r._visible = false; continue; }
                Vector3 p = r.transform.position, e = r.Extents;
                bool visible = r.enabled && views.Any(v => p.x + e.x >= v.min.x && p.x - e.x <= v.max.x && p.y + e.y >= v.min.y && p.y - e.y <= v.max.y);
                if (visible == r._visible) continue;
                r._visible = visible;
                foreach (var mb in go.GetComponents<MonoBehaviour>()) Engine.Call(mb, visible ? "OnBecameVisible" : "OnBecameInvisible");
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        internal override Vector2 Extents
        {
            get
            {
                if (sprite == null) return Vector2.zero;
                var s = transform.lossyScale;
                return new Vector2(Math.Abs(sprite.rect.width / sprite.pixelsPerUnit * s.x) / 2, Math.Abs(sprite.rect.height / sprite.pixelsPerUnit * s.y) / 2);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystemRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
    }

    public enum TextureFormat { RGBA32 = 4 }

    public class Texture2D : Object
    {
        byte[] _data;
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height) { }
        public void LoadRawTextureData(byte[] data) => _data = (byte[])data.Clone();
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        internal float pixelsPerUnit => 100f;
        /// <summary>
        /// The pivot is ignored, and pixelsPerUnit is always 100, which is Unity's default for
        /// Sprite.Create. So SpriteRenderer.Extents treats every sprite as centred on its
        /// transform.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader here. Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        Shader _shader;
        public Vector2 mainTextureOffset { get; set; }
        public Material(Shader shader) { _shader = shader; }
        public Material(Material source) { name = source.name; _shader = source._shader; mainTextureOffset = source.mainTextureOffset; }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => _bools[name] = value;
        public bool GetBool(string name) => _bools.TryGetValue(name, out var v) && v;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        IEnumerable<ParticleSystem> All(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play(bool withChildren = true) { foreach (var p in All(withChildren)) p.isPlaying = true; }
        public void Stop(bool withChildren = true) { foreach (var p in All(withChildren)) p.isPlaying = false; }
        public void Clear(bool withChildren = true) { }
    }
}
