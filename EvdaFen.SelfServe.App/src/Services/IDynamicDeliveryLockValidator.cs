/*
 * Asynchronously validates delivery information against a list of scanned locks and returns a
 * bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using EvdaFen.AppLockAccess;

namespace EvdaFen.SelfServe.App.Services
{
    public interface IDynamicDeliveryLockValidator
    {
        Task<bool> ValidateDeliveryInfoAsync(IList<AppLockModel> scannedLocks);
    }
}
