// Stand-in for the Unity engine: Renderer and Material, Sprite, ParticleSystem, Animator, Gradient
// and ScriptableObject, keeping the values scripts set; nothing is drawn or animated.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;

        internal Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class Renderer : Component
    {
        // The renderer's own material instance, kept outside its fields so that a clone made by
        // Instantiate gets a copy of it (as Unity does) rather than sharing it.
        static readonly ConditionalWeakTable<Renderer, Material> instances = new ConditionalWeakTable<Renderer, Material>();
        Material shared;

        /// <summary>This renderer's material, made for it on first use (a copy of the one it was cloned with).</summary>
        public Material material
        {
            get
            {
                if (instances.TryGetValue(this, out var own)) return own;
                own = shared ? new Material(shared) : new Material { name = name };
                shared = own;
                instances.AddOrUpdate(this, own);
                return own;
            }
        }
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
        sealed class Parameters
        {
            public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
            public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        }

        // Kept outside the fields so that a clone made by Instantiate starts with its own, empty set.
        static readonly ConditionalWeakTable<Animator, Parameters> parameters = new ConditionalWeakTable<Animator, Parameters>();

        Parameters Own => parameters.GetValue(this, _ => new Parameters());

        public void SetBool(string name, bool value) => Own.bools[name] = value;
        public bool GetBool(string name) => Own.bools.TryGetValue(name, out bool value) && value;
        public void SetFloat(string name, float value) => Own.floats[name] = value;
        public float GetFloat(string name) => Own.floats.TryGetValue(name, out float value) ? value : 0f;
    }

    /// <summary>A colour gradient; src only makes one as a field of RampAsset.</summary>
    public class Gradient { }

    /// <summary>A data asset outside any scene.</summary>
    public class ScriptableObject : Object { }
}
