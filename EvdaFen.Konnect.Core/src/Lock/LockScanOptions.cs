/*
 * Holds the caller's scan settings and converts them into the internal BLE ScanOptions. The scan
 * type is fixed to Unique and the address filter to the lock BLE prefixes.
 */
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Lock.Locks;


namespace EvdaFen.Konnect.Core.Lock {
  public class LockScanOptions {
    public int[] LockIds { get; set; }
    public int? ScanDuration { get; set; } = 10;
    public bool AdaptiveScanDuration { get; set; } = true;
    public string Address { get; set; }
    public bool IgnoreLocksInBootloaderMode { get; set; }

    /// <summary>
    /// Only the duration, the adaptive flag and the address carry over. Their defaults are 10 and
    /// adaptive on.
    /// </summary>
    internal ScanOptions CreateScanOptions()
    {
      return new ScanOptions
      {
        ScanDuration = ScanDuration,
        AdaptiveScanDuration = AdaptiveScanDuration,
        ScanType = ScanType.Unique,
        AddressPrefixes = Consts.LOCK_BLE_PREFIXES,
        Address = Address
      };
    }
  }
}
