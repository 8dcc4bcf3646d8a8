// Stand-in for the UniShare.Json plug-in's JsonReader: JSON text to plain objects (Dictionary<string,object>, List<object>, string, int/long/double, bool, null).
using System.Collections.Generic;
using System.Text.Json;

namespace UniShare.Json
{
    public static class JsonReader
    {
        // Throws on malformed JSON.
        public static T Deserialize<T>(string value)
        {
            using (JsonDocument doc = JsonDocument.Parse(value))
            {
                object o = Convert(doc.RootElement);
                return o == null ? default(T) : (T)o;
            }
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> d = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        d[p.Name] = Convert(p.Value);
                    }
                    return d;
                case JsonValueKind.Array:
                    List<object> l = new List<object>();
                    foreach (JsonElement x in e.EnumerateArray())
                    {
                        l.Add(Convert(x));
                    }
                    return l;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    int i;
                    long n;
                    if (e.TryGetInt32(out i))
                    {
                        return i;
                    }
                    if (e.TryGetInt64(out n))
                    {
                        return n;
                    }
                    return e.GetDouble();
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
