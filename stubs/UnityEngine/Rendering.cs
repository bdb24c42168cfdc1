// Stand-in for the Unity engine's Post Processing Stack v2 (UnityEngine.Rendering.PostProcessing):
// a layer, a volume with its profile, and effect settings switched on or off. Nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    /// <summary>The camera's post-processing layer; src only holds a reference to it.</summary>
    public sealed class PostProcessLayer : Behaviour { }

    public sealed class PostProcessVolume : Behaviour
    {
        /// <summary>The volume's profile; a blank one is made with the volume.</summary>
        public PostProcessProfile profile = new PostProcessProfile();
    }

    public sealed class PostProcessProfile : ScriptableObject
    {
        readonly List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        /// <summary>The profile's effect of type T; asking for one it lacks adds it, switched on.</summary>
        public T GetSetting<T>() where T : PostProcessEffectSettings, new()
        {
            foreach (var s in settings)
                if (s is T found) return found;
            var added = new T { name = typeof(T).Name };
            added.enabled.value = true;
            settings.Add(added);
            return added;
        }
    }

    public sealed class BoolParameter
    {
        public bool value;
    }

    public class PostProcessEffectSettings : ScriptableObject
    {
        public BoolParameter enabled = new BoolParameter();
    }

    public sealed class AmbientOcclusion : PostProcessEffectSettings { }
}
