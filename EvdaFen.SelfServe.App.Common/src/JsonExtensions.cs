using Newtonsoft.Json;

namespace EvdaFen.SelfServe.App.Common
{
    public static class JsonExtensions
    {
        /// <summary>
        /// JSON that names the concrete type ($type) wherever it differs from the declared one,
        /// e.g. each derived activity in a list of base activities, so the receiver can rebuild
        /// the right types.
        /// </summary>
        public static string ToJsonStringWithAutoTypeNameHandling<T>(this T value)
        {
            return JsonConvert.SerializeObject(value, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
        }
    }
}
