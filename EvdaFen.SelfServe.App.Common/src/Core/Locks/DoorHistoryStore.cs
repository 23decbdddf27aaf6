/*
 * Keeps expiring records of opened doors in a MonkeyCache barrel, one entry per lock and open
 * mode. Store writes each entry under a key made of a fixed prefix, the lock id and the mode, and
 * uses the entry's own expirein as its lifetime. The two Get methods scan the barrel's active keys
 * for that prefix, choose collection or return entries by the key's ending and return them newest
 * first. Delete removes one entry by lock id and mode. Both GenerateKey overloads must build the
 * same text so that Delete finds what Store wrote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common.Enums;
using MonkeyCache;

namespace EvdaFen.SelfServe.App.Common.Core.Locks
{
    public class DoorHistoryStore : IDoorHistoryStore
    {
        /// <summary>
        /// Every key starts with this prefix, which separates this store's entries from other data
        /// in the same barrel.
        /// </summary>
        private const string DoorHistoryStoreKeyPrefix = "EvdaFen.SelfServe.App.Services.DoorHistoryStore";
        private readonly Logging.ILogger _logger;
        private readonly IBarrel _barrel;

        public DoorHistoryStore(IBarrel barrel, Logging.ILogger logger)
        {
            _barrel = barrel;
            _logger = logger;
        }

        public void Store(DoorHistory doorHistory)
        {
            var id = GenerateKey(doorHistory);
            // An existing entry for the same lock and mode is removed before the new one is added,
            // so only the latest opening and its expiry are kept.
            if (_barrel.Exists(id))
                _barrel.Empty(id);

            _barrel.Add(id, doorHistory, doorHistory.expirein);

            // Reads the entry back only to log what was stored.
            DoorHistory doorHistoryslot = _barrel.Get<DoorHistory>(GenerateKey(doorHistory));
            _logger.LogVerbose($"Lock: [{doorHistoryslot?.lockId}] added to history cache at: [{doorHistoryslot?.dateTime}]");


        }

        public IEnumerable<DoorHistory> GetOpenedCollectionDoors()
        {
            // A key for lock 17 ends with its mode's name, so the suffix test selects entries by
            // mode without reading them first.
            return GetDoorHistoryStoreKeys()
                    .Where(key => key.EndsWith("Collection"))
                    .Select(x => _barrel.Get<DoorHistory>(x))
                    .OrderByDescending(d => d.dateTime);
        }
        public IEnumerable<DoorHistory> GetOpenedReturnDoors()
        {
            return GetDoorHistoryStoreKeys()
                .Where(key => key.EndsWith("Return"))
                .Select(x => _barrel.Get<DoorHistory>(x))
                .OrderByDescending(d => d.dateTime);
        }

        public void Delete(int lockId, DoorOpenMode doorOpenMode)
        {
            var key = GenerateKey(lockId, doorOpenMode);
            if (key != null)
            {
                if (_barrel.Exists(key))
                    _barrel.Empty(key);
            }
        }

        private bool IsDoorHistoryStoreKey(string key)
        {
            return key != null && key.StartsWith(DoorHistoryStoreKeyPrefix);
        }

        /// <summary>
        /// Returns only the keys the barrel reports as active, meaning not yet expired, so expired
        /// records drop out of both Get methods.
        /// </summary>
        private IEnumerable<string> GetDoorHistoryStoreKeys()
        {
            return _barrel.GetKeys(CacheState.Active).Where(key => IsDoorHistoryStoreKey(key));
        }

        private string GenerateKey(DoorHistory doorHistory)
        {
            return $"{DoorHistoryStoreKeyPrefix}-{doorHistory.lockId}-{doorHistory.doorOpenMode}";
        }
        private string GenerateKey(int lockId, DoorOpenMode doorOpenMode)
        {
            return $"{DoorHistoryStoreKeyPrefix}-{lockId}-{doorOpenMode}";
        }
    }

    /// <summary>
    /// The cached record. Its expirein is the lifetime passed to the barrel on Store, and key is
    /// stored with the record but plays no part in the cache key, which is built from lockId and
    /// doorOpenMode.
    /// </summary>
    public class DoorHistory
    {
        public DateTime dateTime;
        public int lockId;
        public DoorOpenMode doorOpenMode;
        public string key;
        public TimeSpan expirein;

        public AppLockerKeyTypes keyType { get; set; }

        public DoorHistory(DateTime dateTime, int lockId, DoorOpenMode doorOpenMode, string key, TimeSpan expirein, AppLockerKeyTypes keyType)
        {
            this.dateTime = dateTime;
            this.lockId = lockId;
            this.doorOpenMode = doorOpenMode;
            this.key = key;
            this.expirein = expirein;
            this.keyType = keyType;
        }
    }

}
