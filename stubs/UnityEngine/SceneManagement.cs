// Stands in for the Unity engine: UnityEngine.SceneManagement (scenes are built by builders the host registers).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> _scenes = new List<(string, Action)>();
        static Scene _active;
        static string _pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        public static void RegisterScene(string name, Action build)
        {
            _scenes.RemoveAll(s => s.name == name);
            _scenes.Add((name, build));
        }

        public static Scene GetActiveScene() => _active;
        public static void LoadScene(string sceneName) => _pending = sceneName;

        internal static void ProcessPending()
        {
            if (_pending == null) return;
            var name = _pending; _pending = null;
            int index = _scenes.FindIndex(s => s.name == name);
            if (index < 0) { Console.Error.WriteLine($"Scene '{name}' couldn't be loaded because it has not been added to the build settings"); return; }
            var old = _active;
            foreach (var go in Engine.SceneObjects.Where(g => g.transform.parent == null && !g._dontDestroy).ToArray()) Engine.DestroyNow(go);
            if (old.name != null) Engine.Raise(sceneUnloaded, old);
            // buildIndex is the scene's place in registration order, and re-registering a name
            // moves that scene to the end. Unity takes the index from the build settings list.
            _active = new Scene { name = name, buildIndex = index };
            _scenes[index].build();
            Engine.Raise(sceneLoaded, _active, LoadSceneMode.Single);
        }

        internal static void ResetAll() { _scenes.Clear(); _active = default; _pending = null; sceneLoaded = null; sceneUnloaded = null; }
    }
}
