// Stands in for SimpleJson's SimpleJson class: parsing and writing handed to System.Text.Json, numbers read as long or double.
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJson
{
    public static class SimpleJson
    {
        private static readonly JsonSerializerOptions m_Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static object DeserializeObject(string json)
        {
            // Bad JSON throws System.Text.Json's JsonException here, where SimpleJson throws a
            // SerializationException.
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return ToValue(doc.RootElement);
            }
        }

        public static string SerializeObject(object json)
        {
            return JsonSerializer.Serialize(json, m_Options);
        }

        private static object ToValue(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JsonObject o = new JsonObject();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        o[p.Name] = ToValue(p.Value);
                    }
                    return o;
                case JsonValueKind.Array:
                    JsonArray a = new JsonArray();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        a.Add(ToValue(item));
                    }
                    return a;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
