/*
 * A message, built on BaseMessage, that reports whether a lock scan succeeded and which locks it
 * found; both values are fixed at construction because the setters are private.
 */
using System.Collections.Generic;
using EvdaFen.AppLockAccess;
using EvdaFen.SelfServe.App.Common.Messages;

namespace EvdaFen.SelfServe.App.Common.Core.Locks
{
    public class LockScanCompletedResult : BaseMessage
    {
        public IList<AppLockModel> ScannedLocks { get; private set; }
        public bool Success { get; private set; }

        public LockScanCompletedResult(bool success, IList<AppLockModel> scannedLocks)
        {
            Success = success;
            ScannedLocks = scannedLocks;
        }
    }
}
