// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour and MonoBehaviour, with
// Unity's serializer defaults on AddComponent and the field-copying Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name = "";
        internal bool destroyed;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool aLive = a, bLive = b;
            return aLive && bLive ? ReferenceEquals(a, b) : aLive == bLive;
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Destruction happens at once here, children, components and OnDestroy included; Unity's
        /// Destroy waits until after the current frame's Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c) c.DestroyComponent();
            else obj.destroyed = true;
        }

        /// <summary>
        /// Only a GameObject or a Component can be cloned here; Unity's Instantiate also copies
        /// other Objects such as a Material or ScriptableObject.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = source.CloneTree(map);
            foreach (var pair in map)
                if (pair.Value is Component c && c is not Transform) c.RemapFields(map);
            clone.transform.SetParent(parent, false);
            clone.name = source.name + "(Clone)";
            return original is GameObject ? clone as T : map[original] as T;
        }
    }

    public sealed class GameObject : Object
    {
        public int layer;
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes; in Unity, SetActive also calls OnEnable or OnDisable on the
        /// object's scripts.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            c.name = name;
            Serializer.FillDefaults(c);
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.Register(mb);
            return c;
        }

        public T GetComponent<T>() => (T)(object)components.FirstOrDefault(c => c is T && c);

        public T[] GetComponents<T>() => components.Where(c => c is T && c).Cast<T>().ToArray();

        /// <summary>Itself first, then its children depth first. As in Unity, an inactive object is
        /// passed over unless includeInactive is true.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            T own = GetComponent<T>();
            if (own != null) return own;
            for (int i = 0; i < transform.childCount; i++)
            {
                T found = transform.GetChild(i).gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        internal void DestroyTree()
        {
            for (int i = transform.childCount - 1; i >= 0; i--) transform.GetChild(i).gameObject.DestroyTree();
            foreach (var c in components.ToArray()) c.DestroyComponent();
            transform.SetParent(null, true);
            destroyed = true;
        }

        internal GameObject CloneTree(Dictionary<object, object> map)
        {
            var clone = new GameObject(name) { layer = layer, active = active };
            map[this] = clone;
            map[transform] = clone.transform;
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localRotation = transform.localRotation;
            clone.transform.localScale = transform.localScale;
            foreach (var c in components.Skip(1))
            {
                var copy = clone.AddComponent(c.GetType());
                Serializer.CopyFields(c, copy);
                copy.gameObject = clone;
                map[c] = copy;
            }
            for (int i = 0; i < transform.childCount; i++)
                transform.GetChild(i).gameObject.CloneTree(map).transform.SetParent(clone.transform, false);
            return clone;
        }
    }

    public class Component : Object
    {
        GameObject owner;

        public GameObject gameObject { get => owner; internal set => owner = value; }
        public Transform transform => owner.transform;
        public T GetComponent<T>() => owner.GetComponent<T>();

        internal virtual void DestroyComponent()
        {
            if (destroyed) return;
            if (this is MonoBehaviour mb && mb.awoken) Engine.Send(mb, "OnDestroy");
            destroyed = true;
        }

        internal void RemapFields(Dictionary<object, object> map)
        {
            for (var t = GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(this) is object v && map.TryGetValue(v, out var clone)) f.SetValue(this, clone);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here, so setting it calls nothing; Unity's enabled is a property that
        /// calls OnEnable or OnDisable.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopAllCoroutines() => Engine.StopCoroutines(this);
    }

    /// <summary>Unity's scene serializer as seen by scripts: public fields get their scene defaults.</summary>
    static class Serializer
    {
        static IEnumerable<FieldInfo> Fields(Type type) => type.GetFields(BindingFlags.Instance | BindingFlags.Public)
            .Where(f => (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly && f.DeclaringType.Assembly != typeof(Object).Assembly);

        internal static void FillDefaults(object target, int depth = 0)
        {
            if (depth > 6) return;
            foreach (var f in Fields(target.GetType()))
            {
                object value = f.GetValue(target);
                Type t = f.FieldType;
                if (value == null) value = Default(t, depth);
                if (value is Array array && IsPlainSerializable(t.GetElementType()))
                    for (int i = 0; i < array.Length; i++)
                        if (array.GetValue(i) == null) array.SetValue(Default(t.GetElementType(), depth), i);
                if (value != null) f.SetValue(target, value);
            }
        }

        static bool IsPlainSerializable(Type t) => t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Object).IsAssignableFrom(t)
            && t.Assembly != typeof(object).Assembly;

        static object Default(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (!IsPlainSerializable(t) || t.IsAbstract) return null;
            object o = Activator.CreateInstance(t, true);
            FillDefaults(o, depth + 1);
            return o;
        }

        /// <summary>
        /// Every field is copied by reference, private and NonSerialized ones too, so the clone
        /// shares the source's lists and arrays. Unity's Instantiate copies only serialized fields,
        /// giving the clone new lists and arrays.
        /// </summary>
        internal static void CopyFields(object from, object to)
        {
            for (var t = from.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.Name != "owner" && f.Name != "awoken" && f.Name != "started" && f.Name != "destroyed")
                        f.SetValue(to, f.GetValue(from));
        }
    }
}
