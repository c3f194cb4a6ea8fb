/*
 * Turns JSON text into a T using Json.NET's default settings.
 */
using Newtonsoft.Json;

namespace libmpv.Json
{
    public static class JsonParser
    {
        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
