/*
 * Loads, saves, adds and deletes keys; Delete reports its outcome as a bool.
 */
namespace EvdaFen.SelfServe.App.Features.TestCard
{
    public interface ILockKeyStorePersistance
    {
        void Load();
        void Save();
        void Add(Keys newKeys);
        bool Delete(int lockId);
    }
}
