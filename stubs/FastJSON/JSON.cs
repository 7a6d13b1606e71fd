// Stand-in for fastJSON's JSON class: hands on to System.Text.Json, public fields included.
using System.Text.Json;

namespace FastJSON
{
    public static class JSON
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T ToObject<T>(string json) => JsonSerializer.Deserialize<T>(json, options);

        public static string ToJSON(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
    }
}
