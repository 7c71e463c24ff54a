// Stand-in for the Post Processing Stack v2: a volume whose profile holds effect settings that keep their values.
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public class ParameterOverride<T>
    {
        public bool overrideState;
        public T value;
        public static implicit operator T(ParameterOverride<T> prop) => prop.value;
    }
    public sealed class FloatParameter : ParameterOverride<float> { }
    public sealed class BoolParameter : ParameterOverride<bool> { }

    public class PostProcessEffectSettings : ScriptableObject
    {
        public bool active = true;
        public BoolParameter enabled = new BoolParameter { value = true };
    }
    public sealed class Bloom : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter();
        public FloatParameter threshold = new FloatParameter { value = 1f };
    }
    public sealed class ChromaticAberration : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter();
    }

    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();
        /// <summary>
        /// Adding a type that is already present keeps both here, while Post Processing Stack v2
        /// throws InvalidOperationException.
        /// </summary>
        public T AddSettings<T>() where T : PostProcessEffectSettings { var s = CreateInstance<T>(); settings.Add(s); return s; }
        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            foreach (var s in settings) if (s is T t) { outSetting = t; return true; }
            outSetting = null;
            return false;
        }
    }

    public sealed class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile profile = ScriptableObject.CreateInstance<PostProcessProfile>();
    }
}
