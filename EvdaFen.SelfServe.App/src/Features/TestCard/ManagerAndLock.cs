using EvdaFen.Konnect.Core.Lock;

namespace EvdaFen.SelfServe.App.Features.TestCard
{
    /// <summary>
    /// What the lock QA page works on: the lock manager that found the lock, and the lock with
    /// its keys.
    /// </summary>
    public class ManagerAndLock
    {
        public ILockManagerEventWrapper LockManager { get; }

        public ExtendedLockInfo ELI { get; }

        public ManagerAndLock(ILockManagerEventWrapper lockManager, ExtendedLockInfo eli)
        {
            LockManager = lockManager;
            ELI = eli;
        }
    }
}
