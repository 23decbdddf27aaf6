/*
 * Holds the lock, operation and key type for one door opening.
 */
using EvdaFen.AppLockAccess;
using EvdaFen.AppLockAccess.Operations;
using EvdaFen.Enums;

namespace EvdaFen.SelfServe.App.Services
{
    public class LockOpenInstruction
    {
        public IAppLockModel Lock { get; set; }
        public ILockOperation Operation { get; set; }
        public AppLockerKeyTypes KeyType { get; set; }
    }
}
