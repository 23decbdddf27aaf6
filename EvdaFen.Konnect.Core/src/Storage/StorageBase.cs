/*
 * Base for named text stores, with helpers that round-trip objects through Json.NET strings.
 */
using Newtonsoft.Json;

namespace EvdaFen.Konnect.Core.Storage
{
    public abstract class StorageBase
    {
        public abstract void Save(string filename, string contents);
        public abstract string Load(string filename);

        public T LoadObject<T>(string filename)
        {
            var contents = Load(filename);
            // Missing or blank content yields default(T): null for reference types and zero-valued
            // for value types.
            if (string.IsNullOrWhiteSpace(contents))
            {
                return default(T);
            }

            return JsonConvert.DeserializeObject<T>(contents);
        }

        public void SaveObject(string filename, object value)
        {
            Save(filename, JsonConvert.SerializeObject(value));
        }
    }
}
