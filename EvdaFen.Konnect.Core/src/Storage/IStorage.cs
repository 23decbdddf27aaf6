/*
 * Storage under file names, holding raw strings through Save and Load and objects through
 * SaveObject and LoadObject.
 */
namespace EvdaFen.Konnect.Core.Storage
{
    public interface IStorage
    {
        void Save(string filename, string contents);

        string Load(string filename);

        /// <summary>
        /// The caller picks T here, and SaveObject takes a plain object, so the caller must keep
        /// the saved and loaded types in agreement.
        /// </summary>
        T LoadObject<T>(string filename);

        void SaveObject(string filename, object value);
    }
}
