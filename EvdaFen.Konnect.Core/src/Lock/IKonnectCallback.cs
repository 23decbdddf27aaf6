using EvdaFen.Konnect.Core.Ble;

namespace EvdaFen.Konnect.Core.Lock
{
    /// <summary>
    /// Everything a lock manager reports: lock results and the adapter's Bluetooth state.
    /// </summary>
    public interface IKonnectCallback : ILockInfoCallback, IBleStateChangedCallback
    {
    }
}
