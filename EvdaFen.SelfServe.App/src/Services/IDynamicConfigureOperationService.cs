/*
 * Asynchronously marks a return locker, passed in through its wrapper, as available for dynamic
 * use.
 */
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.AppLockAccess;

namespace EvdaFen.SelfServe.App.Services
{
    public interface IDynamicConfigureOperationService
    {
        Task UpdateReturnLockerToAvailableForDynamicAsync(IAppLockModelWrapper appLockModelWrapper);
    }
}
