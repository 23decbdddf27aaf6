/*
 * Single call that checks every BLE scanning prerequisite.
 */
namespace EvdaFen.AppLockAccess
{
    public interface IBleScanningPrerequisites
    {
        void EnsureAllPrerequisitesAreMet();
    }
}
