// Stands in for the Unity engine: UnityEngine.Time, advanced by Engine.RunFrame.
namespace UnityEngine
{
    public static class Time
    {
        internal static double _time, _unscaledTime;
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)_time;
        public static float unscaledTime => (float)_unscaledTime;
        public static int frameCount { get; private set; }

        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            // Unity caps deltaTime at maximumDeltaTime; this stub never caps it.
            deltaTime = seconds * timeScale;
            _time += deltaTime;
            _unscaledTime += seconds;
        }
        internal static void ResetAll() { _time = _unscaledTime = 0; deltaTime = unscaledDeltaTime = 0; frameCount = 0; timeScale = 1f; }
    }
}
