// Stand-in for the Unity engine's PlayerPrefs and QualitySettings. PlayerPrefs live in the file
// PlayerPrefs.json in the working directory, read on first use and written on every set, so
// settings last from one run to the next.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>The file's shape: int and float values kept apart, as Unity keeps each key's type.</summary>
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
        }

        const string FileName = "PlayerPrefs.json";
        static readonly object gate = new object();
        static Store store;

        static string FilePath => Path.Combine(Directory.GetCurrentDirectory(), FileName);

        /// <summary>Forgets the values in memory; the next use reads the file again (host's and tests' part).</summary>
        public static void Reload()
        {
            lock (gate) store = null;
        }

        public static bool HasKey(string key)
        {
            lock (gate) return Load().ints.ContainsKey(key) || Load().floats.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (gate) return Load().ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            lock (gate) return Load().floats.TryGetValue(key, out float value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            lock (gate)
            {
                Load().floats.Remove(key);
                store.ints[key] = value;
                Save();
            }
        }

        public static void SetFloat(string key, float value)
        {
            lock (gate)
            {
                Load().ints.Remove(key);
                store.floats[key] = value;
                Save();
            }
        }

        static Store Load()
        {
            if (store != null) return store;
            store = new Store();
            if (!File.Exists(FilePath)) return store;
            try
            {
                var read = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath));
                if (read != null)
                {
                    store.ints = read.ints ?? store.ints;
                    store.floats = read.floats ?? store.floats;
                }
            }
            catch (Exception e) when (e is JsonException || e is IOException)
            {
                Debug.LogWarning("PlayerPrefs: cannot read " + FilePath + ", starting empty: " + e.Message);
            }
            return store;
        }

        static void Save() =>
            File.WriteAllText(FilePath, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
    }

    public static class QualitySettings
    {
        static readonly string[] levels = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static int current = 3;

        /// <summary>The quality levels' names (Unity's six defaults); a copy, as Unity hands out.</summary>
        public static string[] names => (string[])levels.Clone();

        /// <summary>Switches to the level; an index outside the list is clamped to it.</summary>
        public static void SetQualityLevel(int index) => current = Math.Clamp(index, 0, levels.Length - 1);

        public static int GetQualityLevel() => current;
    }
}
