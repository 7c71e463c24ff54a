// Stands in for the Unity engine: Input (key state set by the host) and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { A = 97, S = 115, Menu = 319 }

    public static class Input
    {
        static readonly Dictionary<KeyCode, (bool down, int frame)> _keys = new Dictionary<KeyCode, (bool, int)>();
        static Input() { Engine.OnReset += _keys.Clear; }
        /// <summary>
        /// Always zero here; Unity gives the current mouse position in pixels.
        /// </summary>
        public static Vector3 mousePosition => Vector3.zero;
        public static void SetKey(KeyCode key, bool down)
        {
            if (GetKey(key) != down) _keys[key] = (down, Time.frameCount);
        }
        public static bool GetKey(KeyCode key) => _keys.TryGetValue(key, out var k) && k.down;
        public static bool GetKeyDown(KeyCode key) => _keys.TryGetValue(key, out var k) && k.down && Time.frameCount == k.frame + 1;
        public static bool GetKeyUp(KeyCode key) => _keys.TryGetValue(key, out var k) && !k.down && Time.frameCount == k.frame + 1;
    }
}
