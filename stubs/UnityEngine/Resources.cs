// Stands in for the Unity engine: Resources (host-registered assets and files under Resources/), TextAsset, ScriptableObject, JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] _bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { _bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { _bytes = bytes; }
        public string text => System.Text.Encoding.UTF8.GetString(_bytes);
        public override string ToString() => text;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.Call(so, "Awake"); Engine.Call(so, "OnEnable");
            return so;
        }
    }

    public static class Resources
    {
        static readonly List<(string path, Object asset)> _registered = new List<(string, Object)>();
        static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static void RegisterPrefab(string path, Object asset) { _registered.RemoveAll(r => r.path == path); _registered.Add((path, asset)); }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            foreach (var r in _registered) if (r.path == path && As(r.asset, type) is Object o) return o;
            if (_cache.TryGetValue(type.FullName + ":" + path, out var cached)) return cached;
            Object result = null;
            var file = Path.Combine(Root, path);
            if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
            {
                if (File.Exists(file + ".json"))
                {
                    var so = ScriptableObject.CreateInstance(type);
                    JsonUtility.FromJsonOverwrite(File.ReadAllText(file + ".json"), so);
                    result = so;
                }
            }
            else if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (var ext in new[] { ".json", ".txt", ".bytes" })
                    if (File.Exists(file + ext)) { result = new TextAsset(File.ReadAllBytes(file + ext)); break; }
            }
            if (result == null) return null;
            result.name = Path.GetFileName(path);
            return _cache[type.FullName + ":" + path] = result;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        /// <summary>
        /// Only assets registered with RegisterPrefab are returned, and files under Resources/ on
        /// disk are never read. Unity loads the assets stored in the folder.
        /// </summary>
        public static Object[] LoadAll(string path, Type type)
        {
            var prefix = path.Trim('/');
            prefix = prefix.Length == 0 ? "" : prefix + "/";
            return _registered.Where(r => r.path.StartsWith(prefix)).Select(r => As(r.asset, type)).Where(o => o != null).ToArray();
        }

        static Object As(Object asset, Type type)
        {
            if (asset == null) return null;
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        internal static void ResetAll() { _registered.Clear(); _cache.Clear(); }
    }

    public static class JsonUtility
    {
        class Contract : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Fields of any generic type, dictionaries included, pass this filter and
                        // Newtonsoft then serializes them. Unity's serializer handles List<T> but
                        // skips dictionaries.
                        var et = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.IsGenericType ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
                        if ((f.IsPublic || f.GetCustomAttributes().Any(a => a.GetType().Name == "SerializeField")) && !f.IsDefined(typeof(NonSerializedAttribute))
                            && !typeof(Object).IsAssignableFrom(et) && !typeof(Delegate).IsAssignableFrom(et) && list.All(m => m.Name != f.Name))
                            list.Add(f);
                    }
                return list;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (c.DefaultCreator == null && !objectType.IsAbstract) c.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
                return c;
            }
        }

        static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            ContractResolver = new Contract(), ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor, ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        /// <summary>
        /// Nothing stops T from being a MonoBehaviour or ScriptableObject. Unity's FromJson throws
        /// for those types and requires FromJsonOverwrite.
        /// </summary>
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, _settings);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, _settings);
    }
}
