/*
 * Supplies the IBleAdapter through a single Resolve call.
 */
using EvdaFen.Konnect.Core.Ble;

namespace EvdaFen.AppLockAccess
{
    public interface IBleAdapterResolver
    {
        IBleAdapter Resolve();
    }
}
