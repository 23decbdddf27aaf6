/*
 * Keeps lock key records in an in-memory list and mirrors that list to storage as one object under
 * a fixed key. The constructor loads the stored array. Add and Delete change the list and then
 * write the whole list back. Lookups read only the in-memory list and never touch storage.
 */
using EvdaFen.Konnect.Core.Storage;
using System.Collections.Generic;
using System.Linq;

namespace EvdaFen.SelfServe.App.Features.TestCard
{
    public class AppLockStore : ILockKeyStore, ILockKeyStorePersistance
    {
        #region Private fields
        private const string STORAGE_KEY = "appLockStore.json";

        private readonly IStorage storage;
        private readonly List<Keys> keys = new List<Keys>();
        #endregion

        #region Constructors
        public AppLockStore(IStorage storage)
        {
            this.storage = storage;
            Load();
        }
        #endregion

        #region Public methods
        public void Load()
        {
            var keyArray = this.storage.LoadObject<Keys[]>(STORAGE_KEY);
            // A null result from storage leaves the current list as it is, so a missing entry does
            // not clear keys already held.
            if (keyArray != null)
            {
                this.keys.Clear();
                this.keys.AddRange(keyArray);
            }
        }

        public void Save()
        {
            this.storage.SaveObject(STORAGE_KEY, this.keys);
        }

        public void Add(Keys newKeys)
        {
            // Replacing any entry with the same LockId keeps at most one record per lock when the
            // list starts with none duplicated.
            var existing = this.GetKeys(newKeys.LockId);
            if (existing != null)
            {
                this.keys.Remove(existing);
            }

            this.keys.Add(newKeys);
            this.Save();
        }

        public bool Delete(int lockId)
        {
            var existing = this.GetKeys(lockId);
            if (existing != null)
            {
                this.keys.Remove(existing);
                this.Save();
                return true;
            }

            return false;
        }


        public IEnumerable<Keys> GetAllKeys()
        {
            // Returns a new list, so callers can't change the stored list, though they still share
            // the same Keys objects.
            return this.keys.ToList();
        }

        public Keys GetKeys(int lockId)
        {
            return this.GetKeys(lockId, null, null);
        }

        public Keys GetKeys(int lockId, string deviceUuid, string firmwareVersion)
        {
            return this.keys.FirstOrDefault(x => x.LockId == lockId);
        }

        public IEnumerable<Keys> GetKeys(IEnumerable<int> lockIds, string deviceUuid, string firmwareVersion)
        {
            if (lockIds == null)
            {
                return Enumerable.Empty<Keys>();
            }

            // The set makes each lookup quick; a lock id repeated in the input still returns its
            // key only once.
            var ids = new HashSet<int>(lockIds);
            return this.keys.Where(x => ids.Contains(x.LockId)).ToList();
        }

        #endregion

    }
}
