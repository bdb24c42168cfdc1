// Stand-in for the Unity engine: Renderer and Material, Sprite, ParticleSystem, Animator, Gradient
// and ScriptableObject, keeping the values scripts set; nothing is drawn or animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        Material own;

        /// <summary>This renderer's material, made for it on first use.</summary>
        public Material material => own ??= new Material { name = name };
    }

    /// <summary>A blank sprite with a name.</summary>
    public sealed class Sprite : Object
    {
        /// <summary>Makes a named placeholder sprite (host's part, in place of an imported image).</summary>
        public static Sprite Create(string name) => new Sprite { name = name };
    }

    public sealed class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying => playing && gameObject.activeInHierarchy;

        public void Play() => playing = true;
    }

    /// <summary>Keeps the parameters scripts set; there are no animation clips to play.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0f;
    }

    /// <summary>A colour gradient; src only makes one as a field of RampAsset.</summary>
    public class Gradient { }

    /// <summary>A data asset outside any scene.</summary>
    public class ScriptableObject : Object { }
}
