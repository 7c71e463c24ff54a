// Stands in for the Unity engine: AudioSource, AudioClip, AudioListener (state kept, no sound).
namespace UnityEngine
{
    /// <summary>
    /// Keeps audio settings only; unlike Unity, PlayOneShot and Play make no sound.
    /// </summary>
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float time { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
        public void Pause() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }
}
