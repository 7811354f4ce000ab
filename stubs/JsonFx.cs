// Replacement for the JsonFx serializer (Pathfinding.Serialization.JsonFx), handing on to Newtonsoft.Json:
// an object's public fields to JSON and back.
using Newtonsoft.Json;

namespace Pathfinding.Serialization.JsonFx
{
    public static class JsonWriter
    {
        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value);
        }
    }

    public static class JsonReader
    {
        public static T Deserialize<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value);
        }
    }
}
