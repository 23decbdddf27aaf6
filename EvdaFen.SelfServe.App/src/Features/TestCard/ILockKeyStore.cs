/*
 * Looks up lock keys for one lock, for one lock on a given device and firmware, for many locks, or
 * for all stored keys.
 */
using System.Collections.Generic;

namespace EvdaFen.SelfServe.App.Features.TestCard
{
    public interface ILockKeyStore
    {
        Keys GetKeys(int lockId);
        Keys GetKeys(int lockId, string deviceUuid, string firmwareVersion);
        IEnumerable<Keys> GetKeys(IEnumerable<int> lockIds, string deviceUuid, string firmwareVersion);
        IEnumerable<Keys> GetAllKeys();
    }
}
