// Stand-in for the Unity engine's JsonUtility, handing on to System.Text.Json. Like Unity's
// serializer it reads and writes public fields (not properties), matches names case-sensitively,
// ignores unknown keys and writes a null string as "".
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            PropertyNameCaseInsensitive = false,
            UnmappedMemberHandling = JsonUnmappedMemberHandling.Skip,
            Converters = { new UnityStringConverter() },
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } },
        };

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);

        /// <summary>The object's public fields as JSON; "{}" for a primitive, string or array (Unity
        /// serializes only objects) and "" for null.</summary>
        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            Type type = obj.GetType();
            if (type.IsPrimitive || type.IsEnum || type.IsArray || obj is string || obj is decimal) return "{}";
            return JsonSerializer.Serialize(obj, type, options);
        }

        /// <summary>Keeps only the public fields that Unity's serializer would (no properties, no
        /// [NonSerialized]); a null array or List is written as an empty one, as Unity does.</summary>
        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                var property = info.Properties[i];
                if (!(property.AttributeProvider is FieldInfo field) || field.IsDefined(typeof(NonSerializedAttribute), false))
                {
                    info.Properties.RemoveAt(i);
                    continue;
                }
                Type t = property.PropertyType;
                bool isList = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
                if ((t.IsArray || isList) && property.Get is Func<object, object> get)
                    property.Get = owner => get(owner) ?? (t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t));
            }
        }

        /// <summary>Unity writes a null string field as an empty string.</summary>
        sealed class UnityStringConverter : JsonConverter<string>
        {
            public override bool HandleNull => true;
            public override string Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => reader.GetString();
            public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options) => writer.WriteStringValue(value ?? "");
        }
    }
}
