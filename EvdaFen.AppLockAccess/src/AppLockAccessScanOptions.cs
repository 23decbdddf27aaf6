namespace EvdaFen.AppLockAccess
{
    /// <summary>
    /// How long a discovery scan runs, in seconds. With AdaptiveScanDuration each newly found lock
    /// gives the scan its full duration again.
    /// </summary>
    public class AppLockAccessScanOptions
    {
        public int ScanDuration { get; set; } = 10;

        public bool AdaptiveScanDuration { get; set; } = true;
    }
}
