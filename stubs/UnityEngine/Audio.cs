// Stand-in for the Unity engine's audio: AudioClip, AudioSource, AudioListener and the AudioMixer.
// Nothing is heard; sources keep time so that isPlaying tells what Unity's would.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A blank clip: a name and a length in seconds.</summary>
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>Makes a silent clip (host's part, in place of an imported sound file).</summary>
        public static AudioClip Create(string name, float length) => new AudioClip { name = name, length = length };
    }

    public class AudioSource : Behaviour
    {
        AudioClip current;
        bool playing;
        float startedAt;

        public float volume = 1f;
        public bool loop;

        /// <summary>Setting another clip stops the source, as in Unity.</summary>
        public AudioClip clip
        {
            get => current;
            set { if (!ReferenceEquals(value, current)) playing = false; current = value; }
        }

        /// <summary>True from Play until the clip's length of game time has passed; always while looping.
        /// False without a clip or while the source is disabled or its object inactive.</summary>
        public bool isPlaying => playing && current && enabled && gameObject.activeInHierarchy
            && (loop || Time.time - startedAt < current.length);

        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Can not play a disabled audio source: " + name);
                return;
            }
            playing = true;
            startedAt = Time.time;
        }
    }

    public static class AudioListener
    {
        /// <summary>The global volume, 1 by default; not clamped, as in Unity.</summary>
        public static float volume = 1f;
    }
}

namespace UnityEngine.Audio
{
    /// <summary>A mixer whose exposed parameters keep the values set on them.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}
