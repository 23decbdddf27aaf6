/*
 * Wraps an app lock model with its locker id and info, a flag for the null case, and an Execute
 * method that runs a lock operation asynchronously.
 */
using EvdaFen.AppLockAccess;
using EvdaFen.AppLockAccess.Operations;
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common.Data;
using System.Threading.Tasks;

namespace EvdaFen.SelfServe.App.Common.AppLockAccess
{
    public interface IAppLockModelWrapper
    {
        Task Execute(ILockOperation lockOperation);

        bool IsNull { get; }

        int LockerId { get; }

        LockerInfo LockerInfo { get; }

        IAppLockModel AppLockModel { get; }
    }
}
