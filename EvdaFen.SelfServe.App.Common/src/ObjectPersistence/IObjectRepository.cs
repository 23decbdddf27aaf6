/*
 * Saves, deletes and loads objects by string id. Loading yields the object wrapped with a version
 * and date stamp.
 */
using EvdaFen.SelfServe.App.ObjectPersistence;

namespace EvdaFen.SelfServe.App.Common.ObjectPersistence
{
    public interface IObjectRepository<T> where T : class
    {
        void Save(T obj, string id);
        void Delete(string id);
        VersionedAndDateStampedObject<T> Load(string id);
    }
}
