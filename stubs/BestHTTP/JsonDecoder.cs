// Stand-in replacement for the BestHTTP Socket.IO client, built on SocketIOClient (NuGet): JSON decoding.
using System.Collections.Generic;
using System.Text.Json;

namespace BestHTTP.SocketIO.JsonEncoders
{
    /// <summary>
    /// Turns JSON into plain objects: object → Dictionary&lt;string, object&gt;, array → List&lt;object&gt;,
    /// number → double, string → string, true/false → bool, null → null.
    /// </summary>
    public static class JsonDecoder
    {
        public static object Decode(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
                return FromElement(doc.RootElement);
        }

        public static object FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                        dict[p.Name] = FromElement(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                        list.Add(FromElement(item));
                    return list;
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
