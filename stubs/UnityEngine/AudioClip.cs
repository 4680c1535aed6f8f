// Stand-in for the Unity engine's AudioClip: a named sound of a known length, no samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private AudioClip() { }

        /// <summary>Length in seconds.</summary>
        public float length { get; internal set; }

        /// <summary>The stand-in's own way to make a clip of a given length (seconds).</summary>
        public static AudioClip Create(string name, float length)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = length < 0f ? 0f : length;
            return clip;
        }

        /// <summary>As in Unity: a clip of lengthSamples samples (per channel) at frequency Hz.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return Create(name, frequency > 0 ? (float)lengthSamples / frequency : 0f);
        }
    }
}
